/*
 * Maps one source heading (FieldSrc) to the column name, size and .NET type name that
 * ADDMDataReader gives that column when the heading matches.
 */
namespace ADDMSource
{
    public class ADDMColumnDefinition
    {
        public ADDMColumnDefinition(string fieldSrc, string fieldDest, int dataSize, string dataType)
        {
            FieldSrc = fieldSrc;
            FieldDest = fieldDest;
            DataSize = dataSize;
            DataType = dataType;
        }

        public string FieldSrc { get; set; }

        public string FieldDest { get; set; }

        public int DataSize { get; set; }

        public string DataType { get; set; }
    }
}
