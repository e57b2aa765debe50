/*
 * Checks the Utils helpers with xUnit facts: pulling a column out of a table or out of selected
 * rows, joining string arrays with commas, and a binary serialization round trip. MakeTable builds
 * a new table for each call, with an int column and DBNull in the middle row.
 */
using System;
using System.Data;
using System.Runtime.Serialization;
using Xunit;
using MinoTia.EVS.CTSEdit.Utils;

public class UtilsTests
{
    private static DataTable MakeTable()
    {
        DataTable dtTable = new DataTable();
        dtTable.Columns.Add("Id", typeof(int));
        dtTable.Rows.Add(1);
        dtTable.Rows.Add(DBNull.Value);
        dtTable.Rows.Add(3);
        return dtTable;
    }

    [Fact]
    public void TableToArray_GivesColumnValues_AndDefaultForDBNull()
    {
        // The DBNull middle row is expected to come out as default(int), which is 0.
        Assert.Equal(new[] { 1, 0, 3 }, Utils.TableToArray<int>(MakeTable(), "Id"));
    }

    [Fact]
    public void TableToArray_NullTableOrMissingColumn_GivesNull()
    {
        Assert.Null(Utils.TableToArray<int>(null, "Id"));
        // A column the table lacks is expected to give null rather than throw.
        Assert.Null(Utils.TableToArray<int>(MakeTable(), "Name"));
    }

    [Fact]
    public void RowsToArray_GivesValuesOfThoseRows_OrNullForMissingColumn()
    {
        // Only the row holding 3 passes, since the DBNull row matches no comparison.
        DataRow[] drRows = MakeTable().Select("Id > 1");
        Assert.Equal(new[] { 3 }, Utils.RowsToArray<int>(drRows, "Id"));
        Assert.Null(Utils.RowsToArray<int>(drRows, "Name"));
    }

    [Fact]
    public void StringArrayToString_JoinsWithCommas_NullOrEmptyGivesEmpty()
    {
        Assert.Equal("a,b,c", Utils.stringArrayToString(new[] { "a", "b", "c" }));
        Assert.Equal("", Utils.stringArrayToString(null));
        Assert.Equal("", Utils.stringArrayToString(new string[0]));
    }

    [Fact]
    public void SerializeToByte_RoundTripsSerializableObject()
    {
        Tuple<string, int> original = Tuple.Create("a", 1);
        Assert.Equal(original, Utils.DeserializeFromByte<Tuple<string, int>>(Utils.SerializeToByte(original)));
    }

    [Fact]
    public void SerializeToByte_NullGivesNull_NotSerializableThrows_DeserializeNullThrows()
    {
        Assert.Null(Utils.SerializeToByte(null));
        // UtilsTests has no Serializable attribute, so serializing it is expected to throw.
        Assert.Throws<SerializationException>(() => Utils.SerializeToByte(new UtilsTests()));
        Assert.Throws<ArgumentNullException>(() => Utils.DeserializeFromByte<object>(null));
    }
}
