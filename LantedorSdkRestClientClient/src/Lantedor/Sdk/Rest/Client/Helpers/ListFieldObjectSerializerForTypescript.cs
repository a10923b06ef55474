/*
 * Encodes a sequence of field objects as a binary table for a decoder that reads single-byte
 * markers and UTF-16 text. The header comes from the first item's fields: each column is a
 * HeaderEntry byte, the name's length and UTF-16 code units, then a SerializationTypes byte. The
 * data section writes a DataEntry byte per item, followed by its values in column order, and ends
 * with DataEnd. Unlike the other serializer there is no length prefix and no collection type, and
 * an empty sequence yields an empty array. FindRawValue is shared with that serializer to resolve
 * a column's type when the first item holds null.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>
    /// Serialize list of field objects for TypeScritp Byte Decoder
    /// </summary>
    public static class ListFieldObjectSerializerForTypescript
    {
        /// <summary>
        /// Markers are written as single bytes, HeaderStart 0 through DataEnd 5, so reordering
        /// members changes the wire format.
        /// </summary>
        public enum SerializationSteps
        {
            HeaderStart,
            HeaderEntry,
            HeaderEnd,
            DataStart,
            DataEntry,
            DataEnd
        }


        /// <summary>
        /// Type codes written after each column name, Long 0 through Double 6; the decoder maps
        /// them by value.
        /// </summary>
        public enum SerializationTypes
        {
            Long,
            Byte,
            Int,
            String,
            Guid,
            OptionalGuid,
            Double
        }
        /// <summary>
        /// Serialize a enumerable of field objects
        /// </summary>
        /// <typeparam name="T">any object that extends field object</typeparam>
        /// <param name="data">enumerable to serialze</param>
        /// <param name="allowedFields">list of fields to serialize (empty means all)</param>
        /// <returns>binary array of data</returns>
        public static byte[] SerializeList<T>(IEnumerable<T> data, HashSet<string> allowedFields = null) where T : FieldObject
        {
            //           /-- Used to record the Column names and Types so we can serialize the data
            //          |
            List<Tuple<string, string>> columns = new List<Tuple<string, string>>();

            // Make sure all field objects are expanded in their raw form
            foreach (T fo in data)
            {
                // Every item is expanded before type detection, which reads raw values through
                // GetRaw.
                fo.ExpandValueForSerialization();
            }

            // The first item alone decides the columns and their order; with no items nothing is
            // written at all.
            T exampleFieldObject = data.FirstOrDefault();
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter br = new BinaryWriter(ms))
                {
                    //
                    // HEADER
                    //
                    // We create a header that lists the column names and types
                    //
                    // The header starts with a marker
                    // next is the list of column names and types
                    //
                    if (exampleFieldObject != null)
                    {
                        br.Write((byte)SerializationSteps.HeaderStart);
                        lock (exampleFieldObject.Lock)
                        {
                            foreach (var f in exampleFieldObject.AllValues)
                            {
                                // just check if this one is in the field list
                                if (allowedFields == null || allowedFields.Count == 0 || allowedFields.Contains(f.Key))
                                {
                                    // A null raw value on the first item falls back to the first
                                    // non-null value of the field across all items; if every item
                                    // holds null, the column ends in the Unknown type exception.
                                    var rawData = f.Value.GetRaw();
                                    if (rawData == null)
                                        rawData = FindRawValue(data, f.Key);
                                    // Column Name
                                    br.Write((byte)SerializationSteps.HeaderEntry);
                                    // The name is sent as an Int32 count of UTF-16 code units
                                    // followed by each unit as 2 bytes. Example: a key of "Id"
                                    // becomes 4 bytes holding 2, then 4 bytes for the two
                                    // characters.
                                    br.Write(f.Key.Length);               //< length of name
                                    foreach (char c in f.Key)
                                        br.Write((Int16)c);               //< TS cannot decode UTF8 :(

                                    if (rawData is Int64)
                                    {
                                        columns.Add(new Tuple<string, string>(f.Key, "long"));
                                        br.Write((byte)SerializationTypes.Long);
                                    }
                                    else if (rawData is Byte)
                                    {
                                        columns.Add(new Tuple<string, string>(f.Key, "byte"));
                                        br.Write((byte)SerializationTypes.Byte);
                                    }
                                    else if (rawData is Int32)
                                    {
                                        columns.Add(new Tuple<string, string>(f.Key, "int"));
                                        br.Write((byte)SerializationTypes.Int);
                                    }
                                    else if (rawData is String)
                                    {
                                        columns.Add(new Tuple<string, string>(f.Key, "string"));
                                        br.Write((byte)SerializationTypes.String);
                                    }
                                    else if (rawData is Guid)
                                    {
                                        columns.Add(new Tuple<string, string>(f.Key, "Guid"));
                                        br.Write((byte)SerializationTypes.Guid);
                                    }
                                    else if (rawData is Guid?)
                                    {
                                        columns.Add(new Tuple<string, string>(f.Key, "Guid?"));
                                        br.Write((byte)SerializationTypes.OptionalGuid);      // handles nullable, but still serializes as a guid (null writes "000-000-0....")         
                                    }
                                    else if (rawData is Double)
                                    {
                                        columns.Add(new Tuple<string, string>(f.Key, "double"));
                                        br.Write((byte)SerializationTypes.Double);
                                    }
                                    else
                                    {
                                        // Any other raw type, field collections included, aborts
                                        // the whole serialization.
                                        throw new Exception("Unknown type!");
                                    }
                                }
                            }
                        }
                        br.Write((byte)SerializationSteps.HeaderEnd);

                        //
                        // DATA
                        //
                        // TypeScript side already knows what type each column is so we just keep writing the raw bytes
                        //
                        br.Write((byte)SerializationSteps.DataStart);
                        // Rows follow the order of data; each one starts with a DataEntry byte and
                        // holds one value per column, since the decoder already knows the types
                        // from the header.
                        foreach (T fieldObject in data)
                        {

                            br.Write((byte)SerializationSteps.DataEntry);

                            // write out the raw field objects
                            lock (fieldObject.Lock)
                            {
                                foreach (var column in columns)
                                {
                                    WriteValue(br, fieldObject, column.Item1, column.Item2);
                                }
                            }
                        }
                        br.Write((byte)SerializationSteps.DataEnd);
                    }

                    // Nothing precedes the markers, header and rows here, and an empty sequence
                    // gives an empty array.
                    return ms.ToArray();
                }
            }
        }

        // finds the first non-null raw value of a field in the list
        internal static object FindRawValue<T>(IEnumerable<T> data, string fieldName) where T : FieldObject
        {
            // Scans items in order, holding each item's Lock while its AllValues is searched, and
            // returns the first non-null raw value, or null when no item has one.
            foreach (T fo in data)
            {
                lock (fo.Lock)
                {
                    foreach (var f in fo.AllValues)
                    {
                        if (f.Key == fieldName)
                        {
                            var raw = f.Value.GetRaw();
                            if (raw != null)
                                return raw;
                        }
                    }
                }
            }
            return null;
        }

        // helper method
        private static void WriteValue<T>(BinaryWriter br, T fieldObject, string fieldName, string fieldType) where T : FieldObject
        {
            // Missing fields still produce a value of the column's type, so each row keeps the
            // header's layout.
            bool hasField = fieldObject.HasField(fieldName);

            switch (fieldType)
            {
                case "long":
                    if (hasField)
                    {
                        long longVal = fieldObject.GetField<long>(fieldName);
                        br.Write(longVal);
                    }
                    else
                    {
                        br.Write((long)0);
                    }
                    break;
                case "byte":
                    if (hasField)
                    {
                        byte byteVal = fieldObject.GetField<byte>(fieldName);
                        br.Write(byteVal);
                    }
                    else
                    {
                        br.Write((byte)0);
                    }
                    break;
                case "int":
                    if (hasField)
                    {
                        int intVal = fieldObject.GetField<int>(fieldName);
                        br.Write(intVal);
                    }
                    else
                    {
                        br.Write((int)0);
                    }
                    break;
                case "string":
                    if (hasField)
                    {
                        string text = fieldObject.GetField(fieldName);
                        // Null, empty and missing strings all become a single Int32 0, so the
                        // decoder cannot tell them apart.
                        if (string.IsNullOrEmpty(text))
                        {
                            br.Write((int)0);
                        }
                        else
                        {
                            // Example: "abc" is written as Int32 3, then six bytes, two per UTF-16
                            // code unit; a character outside the basic plane counts as two units.
                            br.Write(text.Length);             // tell how many characters are in the string
                            foreach (char c in text)
                                br.Write((Int16)c);            // TS cannot decode UTF8, so send in UTF16 form
                        }
                    }
                    else
                    {
                        br.Write((int)0);
                    }
                    break;
                case "Guid":
                    Guid guid = Guid.Empty;
                    if (hasField)
                    {
                        // A GetField failure is swallowed and written as Guid.Empty, the same as a
                        // missing field.
                        try
                        {
                            guid = fieldObject.GetField<Guid>(fieldName);
                        }
                        catch
                        {
                            guid = Guid.Empty;
                        }
                    }
                    // Guids are sent as text: an Int32 character count, then BinaryWriter's own
                    // length-prefixed UTF-8 string. The default format has 36 characters, so each
                    // Guid takes 4 + 1 + 36 bytes.
                    string guidAsString = guid.ToString();
                    br.Write((int)guidAsString.Length);
                    br.Write(guidAsString);
                    break;
                case "Guid?":
                    Guid optionalGuid = Guid.Empty;
                    if (hasField)
                    {
                        Guid? looseValue = fieldObject.GetField<Guid?>(fieldName);
                        // A null nullable value keeps Guid.Empty, so null and an empty Guid encode
                        // the same.
                        if (looseValue != null && looseValue.HasValue)
                        {
                            optionalGuid = looseValue.Value;
                        }
                    }
                    var optionalString = optionalGuid.ToString();
                    br.Write((int)optionalString.Length);
                    br.Write(optionalString);
                    break;
                case "double":
                    if (hasField)
                    {
                        double doubleVal = fieldObject.GetField<double>(fieldName);
                        br.Write(doubleVal);
                    }
                    else
                    {
                        br.Write((double)0);
                    }
                    break;
                default:
                    throw new Exception("Unknown type!");
            }
        }
    }
}
