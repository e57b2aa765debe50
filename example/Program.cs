/*
 * Turns on entry and exit tracing, builds a one-column table of three names, and prints what each
 * Utils helper and each Worker call gives for it. TableToArray's array feeds the join and the
 * serialize round trip. The Worker calls invoke Greeter.Greet by name, directly, with a 1000 ms
 * limit, and inside a transaction.
 */
using System;
using System.Data;
using System.Diagnostics;
using MinoTia.EVS.CTSEdit.Utils;
using MinoTia.Tracing;

public class Greeter
{
    public string Greet(string name) { return "Hello, " + name; }
}

public static class Program
{
    public static void Main()
    {
        IWTrace.IsEntryEnabled = true;
        IWTrace.IsExitEnabled = true;
        // Sends Trace output to standard output as well as to the default listener.
        Trace.Listeners.Add(new ConsoleTraceListener());

        DataTable dtTable = new DataTable();
        dtTable.Columns.Add("Name", typeof(string));
        dtTable.Rows.Add("Ann");
        dtTable.Rows.Add("Bob");
        dtTable.Rows.Add("Cid");

        string[] names = Utils.TableToArray<string>(dtTable, "Name");
        Console.WriteLine("TableToArray: " + string.Join(" ", names));
        // The filter compares strings, so Bob and Cid pass and Ann does not.
        Console.WriteLine("RowsToArray: " + string.Join(" ", Utils.RowsToArray<string>(dtTable.Select("Name > 'Ann'"), "Name")));
        Console.WriteLine("stringArrayToString: " + Utils.stringArrayToString(names));
        Console.WriteLine("Serialize round trip: " + string.Join(" ", Utils.DeserializeFromByte<string[]>(Utils.SerializeToByte(names))));
        Console.WriteLine("DoWork: " + Worker.DoWork(new Greeter(), typeof(Greeter), "Greet", "Ann"));
        Console.WriteLine("DoWork with timeout: " + Worker.DoWork(1000, new Greeter(), typeof(Greeter), "Greet", "Bob"));
        Console.WriteLine("DoTransactionalWork: " + Worker.DoTransactionalWork(new Greeter(), typeof(Greeter), "Greet", "Cid"));
    }
}
