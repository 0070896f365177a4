/*
 * Declares conversions between streams and strings, plus an XML validation and repair step that
 * returns a stream.
 */
namespace ADDMSource
{
    public interface IXmlResponseValidator
    {
        string ConvertStreamToStringFromCurrentPosition(System.IO.Stream stream);

        System.IO.Stream ConvertStringToStream(string str);

        System.IO.Stream ValidateAndFixXml(System.IO.Stream stream);
    }
}
