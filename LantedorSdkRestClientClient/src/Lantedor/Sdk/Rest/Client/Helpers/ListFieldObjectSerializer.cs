/*
 * Packs a sequence of field objects into a compact binary table and reads such a table back into
 * new objects. SerializeList takes its columns from the first item's fields. It writes a header
 * giving each column's name, type tag and byte size, then one row per item with values in that
 * same column order, and puts a 4-byte length of everything that follows in front.
 * DeserializeListAsync reads that length, buffers that many bytes, rebuilds the column list from
 * the header and sets each row's values on a fresh T. Both methods must agree on tag strings,
 * sizes and row markers.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>
    /// A custom serializer that reduces the "string fields" at the beginning of the serialized data.
    /// </summary>
    public static class ListFieldObjectSerializer
    {
        /// <summary>
        /// Serialize a enumerable of field objects
        /// </summary>
        /// <typeparam name="T">any object that extends field object</typeparam>
        /// <param name="data">enumerable to serialze</param>
        /// <param name="allowedFields">list of fields to serialize (empty means all)</param>
        /// <returns>binary array of data</returns>
        public static byte[] SerializeList<T>(IEnumerable<T> data, HashSet<string> allowedFields = null) where T : FieldObject
        {
            // Column name and type tag pairs gathered while writing the header; the row pass
            // replays this list so every row has the same layout and order as the header.
            List<Tuple<string, string>> columns = new List<Tuple<string, string>>();

            // Make sure all field objects are expanded in their raw form
            foreach(T fo in data)
            {
                // Runs over every item before the header is built, because type detection below
                // reads each field's raw value through GetRaw.
                fo.ExpandValueForSerialization();
            }

            // Only the first item defines the columns, so a field present in later items but not
            // in this one is never written. With no items the output is just the 4-byte prefix,
            // which becomes 0.
            T exampleFieldObject = data.FirstOrDefault();
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter br = new BinaryWriter(ms))
                {
                    // Placeholder for the length prefix, patched after all bytes are written,
                    // since the total size is only known at the end.
                    br.Write((Int32)0);
                    if (exampleFieldObject != null)
                    {
                        // Header start marker, which the reader checks before anything else.
                        br.Write("h+");
                        // The item's Lock is held while its AllValues is enumerated and its raw
                        // values read; the row pass takes each item's Lock the same way.
                        lock (exampleFieldObject.Lock)
                        {
                            foreach (var f in exampleFieldObject.AllValues)
                            {
                            // just check if this one is in the field list
                            if (allowedFields == null || allowedFields.Count == 0 || allowedFields.Contains(f.Key))
                                {
                                    // Each header entry is the field name, then a type tag string,
                                    // then an Int32 byte size: fixed sizes for numbers and Guids,
                                    // -1 for length-prefixed strings and JSON text.
                                    br.Write(f.Key);
                                    // When the first item's raw value is null, the first non-null
                                    // raw value of this field in any item decides the type.
                                    // FindRawValue locks each item, this one included, which works
                                    // because lock is reentrant on the same thread.
                                    var rawData = f.Value.GetRaw() ?? ListFieldObjectSerializerForTypescript.FindRawValue(data, f.Key);
                                    if (rawData is Int64)
                                    {
                                        columns.Add(new Tuple<string, string>(f.Key, "long"));
                                        br.Write("long");
                                        br.Write(8);
                                    }
                                    else if (rawData is Byte)
                                    {
                                        columns.Add(new Tuple<string, string>(f.Key, "byte"));
                                        br.Write("byte");
                                        br.Write(1);
                                    }
                                    else if (rawData is Int32)
                                    {
                                        columns.Add(new Tuple<string, string>(f.Key, "int"));
                                        br.Write("int");
                                        br.Write(4);
                                    }
                                    else if (rawData is String)
                                    {
                                        columns.Add(new Tuple<string, string>(f.Key, "string"));
                                        br.Write("string");
                                        br.Write(-1);
                                    }
                                    else if (rawData is Guid)
                                    {
                                        columns.Add(new Tuple<string, string>(f.Key, "Guid"));
                                        br.Write("Guid");                                
                                        br.Write(16);
                                    }
                                    else if (rawData is Guid?)
                                    {
                                        columns.Add(new Tuple<string, string>(f.Key, "Guid?"));
                                        br.Write("Guid?");      // handles nullable, but still serializes as a guid (null writes "000-000-0....")         
                                        br.Write(16);
                                    }
                                    else if (rawData is Double)
                                    {
                                        columns.Add(new Tuple<string, string>(f.Key, "double"));
                                        br.Write("double");
                                        br.Write(8);
                                    }
                                    else if (rawData is FieldObject.IFieldCollection)
                                    {
                                        // Collections are written as their JSON text and parsed
                                        // back as a JArray on read.
                                        columns.Add(new Tuple<string, string>(f.Key, "IFieldCollection"));
                                        br.Write("IFieldCollection");
                                        br.Write(-1);
                                    }
                                    else
                                    {
                                        // A raw value of any other type, or null in every item, makes
                                        // the whole serialization fail.
                                        throw new Exception("Unknown type!");
                                    }
                                }
                            }
                        }
                        // Header end marker; the reader keeps collecting columns until it meets
                        // this string.
                        br.Write("h-");

                        foreach (T fieldObject in data)
                        {
                            // A 1 byte precedes each item and a single 0 byte ends the rows, so
                            // the reader needs no row count.
                            br.Write((byte)1);
                            lock (fieldObject.Lock)
                            {
                                foreach (var column in columns)
                                {
                                    // Values go in column order, not in the item's own field
                                    // order, so a row can be read with the header alone.
                                    WriteValue(br, fieldObject, column.Item1, column.Item2);
                                }
                            }
                        }
                        br.Write((byte)0);
                    }

                    // overwrite the first 4 bytes (int) with the size of the data array
                    byte[] returnArray = ms.ToArray();
                    // The length excludes the prefix itself. Example: a 104-byte array gives
                    // dataLength 100, stored as the bytes 100, 0, 0, 0 from low to high.
                    int dataLength = returnArray.Length - 4;
                    returnArray[0] = (byte)(dataLength);
                    returnArray[1] = (byte)(dataLength >> 8);
                    returnArray[2] = (byte)(dataLength >> 16);
                    returnArray[3] = (byte)(dataLength >> 24);

                    return returnArray;
                }
            }
        }

        /// <summary>
        /// Deserializes a list from puyreed data
        /// </summary>
        /// <typeparam name="T">list type</typeparam>
        /// <param name="stream">stream to deserialize from</param>
        /// <returns>list created from data</returns>
        public static async Task<List<T>> DeserializeListAsync<T>(Stream stream) where T : FieldObject, new()
        {
            List<T> results = new List<T>();
            
            using (AsyncStreamReader asyncReader = new AsyncStreamReader(stream))
            {
                //
                // The first 4 bytes are used to indicate the number of remaining data bytes to read in the stream
                //
                List<Tuple<string, string, int>> columnInfo = new List<Tuple<string, string, int>>();

                // This is the prefix written by SerializeList, giving how many bytes of header and
                // rows follow.
                int length = (int) await asyncReader.ReadIntAsync();

                // A zero length is what SerializeList produces for an empty sequence, so an empty
                // list comes back without reading further.
                if (length == 0) return results;
                if (length < 0) throw new InvalidDataException("Invalid data length");

                using (MemoryStream ms = new MemoryStream())
                {
                    // read the data in chunks so memory only grows with the bytes actually received
                    byte[] chunk = new byte[Math.Min(length, 81920)];
                    // Copies in chunks of at most 81920 bytes into a growing buffer. Example: a
                    // length of 200000 is read as 81920, 81920, then 36160 bytes.
                    int remaining = length;
                    while (remaining > 0)
                    {
                        int count = Math.Min(remaining, chunk.Length);
                        await asyncReader.ReadStreamAsync(chunk, count, CancellationToken.None);
                        ms.Write(chunk, 0, count);
                        remaining -= count;
                    }
                    // Rewind so the BinaryReader starts at the first header byte.
                    ms.Position = 0;

                    using (BinaryReader br = new BinaryReader(ms))
                    {
                        string fieldName = br.ReadString();
                        // A buffer that does not begin with the header start marker is rejected.
                        if (fieldName != "h+") throw new Exception("didn't find the h+");
                        // Each name read before the end marker is followed by its type tag and
                        // size, in the order SerializeList writes them.
                        while (fieldName != "h-")
                        {
                            fieldName = br.ReadString();
                            if (fieldName != "h-")
                            {
                                string fieldType = br.ReadString();
                                int fieldLen = br.ReadInt32();
                                columnInfo.Add(new Tuple<string, string, int>(fieldName, fieldType, fieldLen));
                            }
                        }
                        // Starts at 1 to enter the loop; each byte then read decides: 0 stops, 1
                        // reads a row and continues, and any other nonzero value reads one row and
                        // ends the loop.
                        byte header = 1;
                        while (header == 1)
                        {
                            header = br.ReadByte();
                            if (header != 0)
                            {
                                // Each row gets a fresh T from its parameterless constructor, and
                                // values are read in header order since rows carry no field names.
                                T newObj = new T();
                                foreach (var column in columnInfo)
                                {
                                    if (column.Item2 == "long")
                                    {
                                        newObj.SetFieldValue(column.Item1, br.ReadInt64());
                                    }
                                    else if (column.Item2 == "byte")
                                    {
                                        newObj.SetFieldValue(column.Item1, br.ReadByte());
                                    }
                                    else if (column.Item2 == "int")
                                    {
                                        newObj.SetField(column.Item1, br.ReadInt32());
                                    }
                                    else if (column.Item2 == "string")
                                    {
                                        newObj.SetFieldValue(column.Item1, br.ReadString());
                                    }
                                    else if (column.Item2 == "Guid")
                                    {
                                        // Both Guid tags read 16 bytes, matching the
                                        // Guid.ToByteArray output used on write; a null nullable
                                        // Guid was written as Guid.Empty and so comes back as
                                        // Guid.Empty, not null.
                                        newObj.SetFieldValue(column.Item1, new Guid(br.ReadBytes(16)));
                                    }
                                    else if (column.Item2 == "Guid?")
                                    {
                                        newObj.SetFieldValue(column.Item1, new Guid(br.ReadBytes(16)));
                                    }
                                    else if (column.Item2 == "double")
                                    {
                                        newObj.SetFieldValue(column.Item1, br.ReadDouble());
                                    }
                                    else if (column.Item2 == "IFieldCollection")
                                    {
                                        // The column's string holds the JSON text of the
                                        // collection, which is parsed into a JArray before being
                                        // set.
                                        newObj.SetField(column.Item1, Newtonsoft.Json.Linq.JArray.Parse(br.ReadString()));
                                    }
                                    else
                                    {
                                        // An unrecognised tag skips the column's declared size,
                                        // capped at the bytes left in the buffer, so later columns
                                        // stay aligned when that size is fixed.
                                        br.ReadBytes((int)Math.Min(column.Item3, ms.Length - ms.Position));
                                    }
                                }
                                results.Add(newObj);
                            }
                        }
                    }
                }
            }
            return results;
        }


        // helper method
        private static void WriteValue<T>(BinaryWriter br, T fieldObject, string fieldName, string fieldType) where T : FieldObject
        {
            // Every column gets a value even when this item lacks the field, so rows keep the
            // header's layout; missing fields become 0, an empty string or Guid.Empty.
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
                        // A null or empty string is written as an empty string, which BinaryWriter
                        // encodes as a single zero length byte.
                        if (string.IsNullOrEmpty(text)) text = "";
                        br.Write(text);
                    }
                    else
                    {
                        br.Write("");
                    }
                    break;
                case "Guid":
                    if (hasField)
                    {
                        Guid guid = fieldObject.GetField<Guid>(fieldName);
                        // Guid.ToByteArray yields 16 bytes, the size announced in the header.
                        br.Write(guid.ToByteArray());
                    }
                    else
                    {
                        br.Write(Guid.Empty.ToByteArray());
                    }
                    break;
                case "Guid?":
                    if (hasField)
                    {
                        Guid? guid = fieldObject.GetField<Guid?>(fieldName);
                        if (guid == null)
                        {
                            br.Write(Guid.Empty.ToByteArray());
                        }
                        else
                        {
                            br.Write(guid.Value.ToByteArray());
                        }
                    }
                    else
                    {
                        br.Write(Guid.Empty.ToByteArray());
                    }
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
                case "IFieldCollection":
                    if (hasField)
                    {
                        // The raw collection is taken from AllValues rather than through GetField,
                        // and its JSON text is then written as a length-prefixed string.
                        var kvp = fieldObject.AllValues.First(x => x.Key == fieldName);
                        var item = (FieldObject.IFieldCollection)kvp.Value.GetRaw();
                        var text = item.ToJson().ToString();
                        if (string.IsNullOrEmpty(text)) text = "";
                        br.Write(text);
                    }
                    else
                    {
                        br.Write("");
                    }
                    break;
                default:
                    throw new Exception("Unknown type!");
            }
        }
    }
}
