/*
 * Keeps two static lookup tables, filled once by the static constructor, that map a CLR type to a
 * function writing a value as XML text and to a function parsing text back into that type. Callers
 * fetch entries through SerializerFor and DeserializerFor; ADDMDataReader's columns take their
 * parsers from DeserializerFor.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace GalveTix.Compliance.Importer.Serialization
{
    public class Converters
    {
        /// <summary>
        /// Keyed by exact type, so a derived or nullable type has no entry of its own and is
        /// rejected by the lookups.
        /// </summary>
        static Dictionary<Type, Action<object, XmlWriter>> _serializers = new Dictionary<Type, Action<object, XmlWriter>>();

        static Dictionary<Type, Func<string, object>> _deserializers = new Dictionary<Type, Func<string, object>>();

        static Converters()
        {
            _serializers.Add(typeof(bool), (x, w) => w.WriteString(XmlConvert.ToString((bool)x)));
            _serializers.Add(typeof(byte), (x, w) => w.WriteString(XmlConvert.ToString((byte)x)));
            _serializers.Add(typeof(short), (x, w) => w.WriteString(XmlConvert.ToString((short)x)));
            _serializers.Add(typeof(int), (x, w) => w.WriteString(XmlConvert.ToString((int)x)));
            _serializers.Add(typeof(long), (x, w) => w.WriteString(XmlConvert.ToString((long)x)));
            _serializers.Add(typeof(decimal), (x, w) => w.WriteString(XmlConvert.ToString((decimal)x)));
            _serializers.Add(typeof(double), (x, w) => w.WriteString(XmlConvert.ToString((double)x)));
            _serializers.Add(typeof(float), (x, w) => w.WriteString(XmlConvert.ToString((float)x)));
            _serializers.Add(typeof(Guid), (x, w) => w.WriteString(XmlConvert.ToString((Guid)x)));
            _serializers.Add(typeof(char), (x, w) => w.WriteString(XmlConvert.ToString((char)x)));
            // The whole array is written as base64, which Convert.FromBase64String in the parser
            // table reads back.
            _serializers.Add(typeof(byte[]), (x, w) => w.WriteBase64((byte[])x, 0, ((byte[])x).Length));
            _serializers.Add(typeof(string), (x, w) => w.WriteString(((string)x)));
            // Fallback for object: writes the value's ToString().
            _serializers.Add(typeof(object), (x, w) => w.WriteString(x.ToString()));
            _serializers.Add(typeof(DateTime), (x, w) => w.WriteString(XmlConvert.ToString((DateTime)x, XmlDateTimeSerializationMode.Unspecified)));
            _serializers.Add(typeof(DateTimeOffset), (x, w) => w.WriteString(XmlConvert.ToString((DateTimeOffset)x)));
            _serializers.Add(typeof(TimeSpan), (x, w) => w.WriteString(XmlConvert.ToString((TimeSpan)x)));

            // XmlConvert parses XML Schema forms regardless of culture: "1" and "true" both give
            // true for bool, and a decimal comma is rejected for numbers.
            _deserializers.Add(typeof(bool), x => XmlConvert.ToBoolean(x));
            _deserializers.Add(typeof(byte), x => XmlConvert.ToByte(x));
            _deserializers.Add(typeof(short), x => XmlConvert.ToInt16(x));
            _deserializers.Add(typeof(int), x => XmlConvert.ToInt32(x));
            _deserializers.Add(typeof(long), x => XmlConvert.ToInt64(x));
            _deserializers.Add(typeof(decimal), x => XmlConvert.ToDecimal(x));
            _deserializers.Add(typeof(double), x => XmlConvert.ToDouble(x));
            _deserializers.Add(typeof(float), x => XmlConvert.ToSingle(x));
            _deserializers.Add(typeof(Guid), x => XmlConvert.ToGuid(x));
            _deserializers.Add(typeof(char), x => XmlConvert.ToChar(x));
            // String and object text is returned unchanged.
            _deserializers.Add(typeof(string), x => x);
            _deserializers.Add(typeof(object), x => x);
            _deserializers.Add(typeof(byte[]), x => Convert.FromBase64String(x));
            _deserializers.Add(typeof(DateTime), x => XmlConvert.ToDateTime(x, XmlDateTimeSerializationMode.Unspecified));
            _deserializers.Add(typeof(DateTimeOffset), x => XmlConvert.ToDateTimeOffset(x));
            _deserializers.Add(typeof(TimeSpan), x => XmlConvert.ToTimeSpan(x));
        }

        public static Action<object, XmlWriter> SerializerFor(Type t)
        {
            if (!_serializers.ContainsKey(t))
                throw new InvalidOperationException("Serialization not supported for type " + t.FullName);
            return _serializers[t];
        }

        /// <summary>
        /// An unregistered type throws InvalidOperationException naming it; a null type makes
        /// ContainsKey throw ArgumentNullException.
        /// </summary>
        public static Func<string, object> DeserializerFor(Type t)
        {
            if (!_deserializers.ContainsKey(t))
                throw new InvalidOperationException("Deserialization not supported for type " + t.FullName);
            return _deserializers[t];
        }
    }
}
