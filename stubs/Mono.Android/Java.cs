// Stand-in for the Java.IO and Java.Lang members that the app calls.
using System.IO;
using System.Linq;
using System.Text;
using StandInDevice;

namespace Java.IO
{
    public class File
    {
        readonly string path;
        internal File(string path) { this.path = path; }
        public override string ToString() => path;
    }

    public class InputStreamReader
    {
        internal readonly StreamReader Reader;
        public InputStreamReader(Stream stream) { Reader = new StreamReader(stream); }
    }

    public class BufferedReader
    {
        readonly StreamReader reader;
        public BufferedReader(InputStreamReader input) { reader = input.Reader; }
        public string ReadLine() => reader.ReadLine();
    }

    public class OutputStreamWriter
    {
        internal readonly StreamWriter Writer;
        public OutputStreamWriter(Stream stream) { Writer = new StreamWriter(stream); }
    }

    public class BufferedWriter
    {
        /// <summary>
        /// Ignores the writer, unlike Java's BufferedWriter, which buffers writes into it.
        /// </summary>
        public BufferedWriter(OutputStreamWriter output) { }
    }
}

namespace Java.Lang
{
    public class Process
    {
        public Stream InputStream { get; internal set; }
        public Stream OutputStream { get; } = new MemoryStream();
        public void Destroy() => InputStream.Dispose();
    }

    public class Runtime
    {
        /// <summary>
        /// Returns a new Runtime on each call, unlike Java, which returns the process's single
        /// instance.
        /// </summary>
        public static Runtime GetRuntime() => new Runtime();

        /// <summary>Runs "logcat [-d] -s TAG...": a process whose output holds the buffered log lines
        /// of those tags, then ends. No other program is on the device.</summary>
        public Process Exec(string prog)
        {
            var args = prog.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            if (args[0] != "logcat") throw new IOException("Cannot run program \"" + args[0] + "\": error=2, No such file or directory");
            var tags = args.SkipWhile(a => a != "-s").Skip(1).ToList();
            var lines = Device.Current.Log.Where(l => tags.Count == 0 || tags.Contains(l.Tag)).Select(l => l.ToString() + "\n");
            return new Process { InputStream = new MemoryStream(Encoding.UTF8.GetBytes(string.Concat(lines))) };
        }
    }
}
