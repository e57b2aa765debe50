/*
 * Static helpers that copy one column of a DataTable or DataRow array into a typed array, join
 * strings with commas, and turn an object into BinaryFormatter bytes and back. Bytes from
 * SerializeToByte are meant to be read by DeserializeFromByte with the matching type. Each method
 * records the UTC entry time, traces entry when enabled, and traces exit with both times in a
 * finally block, so exit is logged on every return and on exceptions.
 */
using MinoTia.Tracing;
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace MinoTia.EVS.CTSEdit.Utils
{
    public static class Utils
    {
        /// <summary>
        /// Returns one element per row, or null when the table is null or lacks the column; a row
        /// whose value is not a T, such as DBNull.Value, keeps default(T). Example: an int column
        /// holding 3, DBNull, 7 read as int gives [3, 0, 7].
        /// </summary>
        public static T[] TableToArray<T>(DataTable dtTable, string sColumnName)
        {
            DateTime ENTRY_TIME = DateTime.UtcNow;

            if (IWTrace.IsEntryEnabled)
            {
                IWTrace.Entry(MethodInfo.GetCurrentMethod(), ENTRY_TIME);
            }

            try
            {
                if (dtTable == null)
                    return null;

                if (!dtTable.Columns.Contains(sColumnName))
                    return null;

                int iNumRows = dtTable.Rows.Count;

                T[] tReturn = new T[iNumRows];
                int iRowIndex = 0;

                for (iRowIndex = 0; iRowIndex < iNumRows; iRowIndex++)
                {
                    // The is test needs the exact boxed type, so an int column read with T as long
                    // matches no row and yields all zeros instead of throwing.
                    if (dtTable.Rows[iRowIndex][sColumnName] is T)
                        tReturn[iRowIndex] = (T)dtTable.Rows[iRowIndex][sColumnName];
                }

                return tReturn;
            }
            finally
            {
                if (IWTrace.IsExitEnabled)
                {
                    IWTrace.Exit(MethodInfo.GetCurrentMethod(), DateTime.UtcNow,
                        ENTRY_TIME);
                }
            }
        }

        /// <summary>
        /// There is no column check here: any exception while reading, such as a missing column or
        /// a null row, makes the whole result null rather than a partial array. An empty array
        /// gives an empty result.
        /// </summary>
        public static T[] RowsToArray<T>(DataRow[] drRows, string sColumnName)
        {
            DateTime ENTRY_TIME = DateTime.UtcNow;

            if (IWTrace.IsEntryEnabled)
            {
                IWTrace.Entry(MethodInfo.GetCurrentMethod(), ENTRY_TIME);
            }

            try
            {
                if (drRows == null)
                    return null;

                int iNumRows = drRows.Length;

                T[] tReturn = new T[iNumRows];
                int iRowIndex = 0;

                try
                {

                    for (iRowIndex = 0; iRowIndex < iNumRows; iRowIndex++)
                    {
                        if (drRows[iRowIndex][sColumnName] is T)
                            tReturn[iRowIndex] = (T)drRows[iRowIndex][sColumnName];
                    }
                }
                catch
                {
                    return null;
                }

                return tReturn;
            }
            finally
            {
                if (IWTrace.IsExitEnabled)
                {
                    IWTrace.Exit(MethodInfo.GetCurrentMethod(), DateTime.UtcNow,
                        ENTRY_TIME);
                }
            }
        }

        /// <summary>
        /// Joins with a bare comma and no escaping; a null element adds nothing. Example: ["a",
        /// null, "c"] gives "a,,c", and null or empty input gives an empty string.
        /// </summary>
        public static string stringArrayToString(string[] arrayString)
        {
            DateTime ENTRY_TIME = DateTime.UtcNow;

            if (IWTrace.IsEntryEnabled)
            {
                IWTrace.Entry(MethodInfo.GetCurrentMethod(), ENTRY_TIME);
            }

            try
            {
                if (arrayString == null || arrayString.Length == 0)
                    return "";

                StringBuilder sbResult = new StringBuilder("");
                int iIndex = 0;

                // Appending the first element before the loop keeps commas between elements only,
                // never leading or trailing.
                sbResult.Append(arrayString[0]);

                for (iIndex = 1; iIndex < arrayString.Length; iIndex++)
                {
                    sbResult.Append(',');
                    sbResult.Append(arrayString[iIndex]);
                }

                return sbResult.ToString();
            }
            finally
            {
                if (IWTrace.IsExitEnabled)
                {
                    IWTrace.Exit(MethodInfo.GetCurrentMethod(), DateTime.UtcNow,
                        ENTRY_TIME);
                }
            }
        }

        /// <summary>
        /// Null input returns null instead of throwing; any other object must be serializable by
        /// BinaryFormatter or Serialize throws.
        /// </summary>
        public static byte[] SerializeToByte(object obj)
        {
            DateTime ENTRY_TIME = DateTime.UtcNow;

            if (IWTrace.IsEntryEnabled)
            {
                IWTrace.Entry(MethodInfo.GetCurrentMethod(), ENTRY_TIME);
            }

            try
            {
                if (obj == null)
                    return null;

                //convert object to byte[]
                BinaryFormatter bf = new BinaryFormatter();
                MemoryStream ms = new MemoryStream();
                bf.Serialize(ms, obj);

                return ms.ToArray();

            }
            finally
            {
                if (IWTrace.IsExitEnabled)
                {
                    IWTrace.Exit(MethodInfo.GetCurrentMethod(), DateTime.UtcNow,
                        ENTRY_TIME);
                }
            }
        }

        /// <summary>
        /// Null input throws ArgumentNullException rather than returning null, and the cast throws
        /// InvalidCastException when the stored object is not a T.
        /// </summary>
        public static T DeserializeFromByte<T>(byte[] b)
        {
            DateTime ENTRY_TIME = DateTime.UtcNow;

            if (IWTrace.IsEntryEnabled)
            {
                IWTrace.Entry(MethodInfo.GetCurrentMethod(), ENTRY_TIME);
            }

            try
            {
                if (b == null)
                    throw new ArgumentNullException();

                //convert byte[] to object
                BinaryFormatter bf = new BinaryFormatter();
                MemoryStream ms = new MemoryStream();
                ms.Write(b, 0, b.Length);
                // Write leaves the position at the end, and Deserialize reads from the current
                // position, so without rewinding it would find no data.
                ms.Seek(0, SeekOrigin.Begin);
                T retVal = (T)bf.Deserialize(ms);

                return retVal;
            }
            finally
            {
                if (IWTrace.IsExitEnabled)
                {
                    IWTrace.Exit(MethodInfo.GetCurrentMethod(), DateTime.UtcNow,
                        ENTRY_TIME);
                }
            }
        }
    }
}
