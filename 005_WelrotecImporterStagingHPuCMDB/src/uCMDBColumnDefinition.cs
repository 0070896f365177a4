/*
 * Holds one column mapping: a source field name, a destination field name, a data size and a data
 * type, all set by the constructor and writable afterwards.
 */
namespace Welrotec.Importer.Staging.HPuCMDB
{
    public class uCMDBColumnDefinition
    {
        public uCMDBColumnDefinition(string fieldSrc, string fieldDest, int dataSize, string dataType)
        {
            this.FieldSrc = fieldSrc;
            this.FieldDest = fieldDest;
            this.DataSize = dataSize;
            this.DataType = dataType;
        }

        public string FieldSrc { get; set; }
        public string FieldDest { get; set; }
        public int DataSize { get; set; }
        public string DataType { get; set; }
    }
}
