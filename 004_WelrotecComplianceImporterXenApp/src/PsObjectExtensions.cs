/*
 * Turns raw PowerShell output into a typed collection by keeping only the items whose underlying
 * object is a T.
 */
using System.Collections.ObjectModel;
using System.Management.Automation;

namespace Welrotec.Compliance.Importer.XenAppAgent
{
    public static class PsObjectExtensions
    {
        /// <summary>
        /// Converts PowerShell Result Collection<PSObject> to a Strongly Typed Collection
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="psObjects"></param>
        /// <returns></returns>
        public static Collection<T> ConvertToCollection<T>(this Collection<PSObject> psObjects)
        {

            // Null or empty input yields a new empty collection, never null.
            if (psObjects == null || psObjects.Count == 0)
            {
                return new Collection<T>();

            }

            var collection = new Collection<T>();
            foreach (var item in psObjects)
            {
                // Items of other types are dropped without error, and a null base object fails the
                // is test, so it is dropped too.
                if (item.BaseObject is T)
                {
                    collection.Add((T)item.BaseObject);
                }
            }
            
            return collection;           
        }      
    }

}
