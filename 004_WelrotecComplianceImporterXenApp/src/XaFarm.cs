/*
 * Holds only the name of a XenApp farm.
 */
namespace Welrotec.Compliance.Importer.XenAppAgent
{
    public class XaFarm
    {
        #region Public Properties
        public string FarmName { get; set; }
        #endregion Public Properties
    }
}
