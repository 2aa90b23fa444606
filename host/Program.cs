// The start: builds scene 0 and reads the touchscreen commands, one a line, from standard input.
using System;

namespace Host
{
    public static class Program
    {
        public static void Main()
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Shell.Start();
            string line;
            while ((line = Console.ReadLine()) != null && Shell.Execute(line, Console.Out))
            {
            }
        }
    }
}
