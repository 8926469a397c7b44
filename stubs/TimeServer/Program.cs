// Starts the time-server stand-in on 127.0.0.1 at the given port (8013 when none is given).
using System;
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        using (var server = new TimeServer(args.Length > 0 ? int.Parse(args[0]) : 8013))
        {
            Console.WriteLine("time server on 127.0.0.1:" + server.port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
