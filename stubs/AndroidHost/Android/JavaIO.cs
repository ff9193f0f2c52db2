// Stand-in for Mono.Android's Java.IO readers: text read from a stream in a named charset, a line at a time.
using System.IO;
using System.Text;

namespace Java.IO
{
    public class Reader : Java.Lang.Object
    {
        internal TextReader Text;
    }

    public class InputStreamReader : Reader
    {
        public InputStreamReader(Stream input, string charsetName) => Text = new StreamReader(input, Encoding.GetEncoding(charsetName));
    }

    public class BufferedReader : Reader
    {
        public BufferedReader(Reader input) => Text = input.Text;

        public string ReadLine() => Text.ReadLine();
    }
}
