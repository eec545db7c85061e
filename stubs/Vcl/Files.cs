// Stand-in for Borland's VCL.NET runtime (Borland.Vcl): TIniFile, TFileStream, TWriter and TReader
// in Delphi's binary value format, and the exceptions they raise. Not Borland's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Borland.Vcl
{
    public class EConvertError : Exception { public EConvertError(string Msg) : base(Msg) { } }
    public class EFOpenError : Exception { public EFOpenError(string Msg) : base(Msg) { } }
    public class EReadError : Exception { public EReadError(string Msg) : base(Msg) { } }

    internal static class Paths
    {
        // A Windows path ('\') becomes this platform's.
        internal static string Local(string FileName) => FileName.Replace('\\', Path.DirectorySeparatorChar);
    }

    public class TIniFile
    {
        private readonly Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The file is read once, here, and later calls use that copy, while VCL's TIniFile reads
        /// the file on each call.
        /// </summary>
        public TIniFile(string FileName)
        {
            string path = Paths.Local(FileName);
            if (!File.Exists(path))
                return;
            Dictionary<string, string> section = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string name = line.Substring(1, line.Length - 2);
                    if (!sections.TryGetValue(name, out section))
                        sections[name] = section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                }
                else if (section != null && eq > 0 && !section.ContainsKey(line.Substring(0, eq).Trim()))
                    section[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }

        public string ReadString(string Section, string Ident, string Default)
        {
            Dictionary<string, string> section;
            string value;
            return sections.TryGetValue(Section, out section) && section.TryGetValue(Ident, out value) ? value : Default;
        }

        public int ReadInteger(string Section, string Ident, int Default)
        {
            int value;
            // int.TryParse takes no '$' or '0x' hex prefix, which VCL's ReadInteger accepts
            // through StrToIntDef.
            return int.TryParse(ReadString(Section, Ident, ""), out value) ? value : Default;
        }

        public void Destroy() { }
    }

    public class TFileStream
    {
        internal Stream Stream;

        public TFileStream(string FileName, ushort Mode)
        {
            try
            {
                // Any mode but 0xFFFF opens the file read-only, so a write or read-write mode
                // gives no write access here, unlike VCL.
                Stream = Mode == 0xFFFF ? new FileStream(Paths.Local(FileName), FileMode.Create) : new FileStream(Paths.Local(FileName), FileMode.Open, FileAccess.Read);
            }
            catch (IOException e)
            {
                throw new EFOpenError("Cannot open file \"" + FileName + "\". " + e.Message);
            }
        }

        public void Destroy()
        {
            Stream.Dispose();
        }
    }

    public class TWriter
    {
        private readonly BinaryWriter writer;

        public TWriter(TFileStream Stream, int BufSize)
        {
            writer = new BinaryWriter(new BufferedStream(Stream.Stream, BufSize), Encoding.Default);
        }

        public void WriteListBegin() => writer.Write((byte)1);

        public void WriteListEnd() => writer.Write((byte)0);

        public void WriteInteger(int Value)
        {
            if (Value >= sbyte.MinValue && Value <= sbyte.MaxValue)
            {
                writer.Write((byte)2);
                writer.Write((sbyte)Value);
            }
            else if (Value >= short.MinValue && Value <= short.MaxValue)
            {
                writer.Write((byte)3);
                writer.Write((short)Value);
            }
            else
            {
                writer.Write((byte)4);
                writer.Write(Value);
            }
        }

        public void WriteString(string Value)
        {
            byte[] bytes = Encoding.Default.GetBytes(Value ?? "");
            if (bytes.Length <= 255)
                writer.Write(new[] { (byte)6, (byte)bytes.Length });
            else
            {
                writer.Write((byte)12);
                writer.Write(bytes.Length);
            }
            writer.Write(bytes);
        }

        public void Destroy()
        {
            writer.Flush();
        }
    }

    public class TReader
    {
        private readonly BinaryReader reader;

        public TReader(TFileStream Stream, int BufSize)
        {
            reader = new BinaryReader(new BufferedStream(Stream.Stream, BufSize), Encoding.Default);
        }

        private int ReadValue()
        {
            try
            {
                return reader.ReadByte();
            }
            catch (EndOfStreamException)
            {
                throw new EReadError("Stream read error");
            }
        }

        private void Expect(int ValueType)
        {
            if (ReadValue() != ValueType)
                throw new EReadError("Invalid property value");
        }

        public void ReadListBegin() => Expect(1);

        public void ReadListEnd() => Expect(0);

        public int ReadInteger()
        {
            switch (ReadValue())
            {
                case 2: return reader.ReadSByte();
                case 3: return reader.ReadInt16();
                case 4: return reader.ReadInt32();
                default: throw new EReadError("Invalid property value");
            }
        }

        public string ReadString()
        {
            switch (ReadValue())
            {
                case 6: return Encoding.Default.GetString(reader.ReadBytes(reader.ReadByte()));
                case 12: return Encoding.Default.GetString(reader.ReadBytes(reader.ReadInt32()));
                default: throw new EReadError("Invalid property value");
            }
        }

        /// <summary>
        /// Destroy does nothing here, so the file stream stays where the buffer read ahead to,
        /// while VCL's TReader moves it back to just after the last value read.
        /// </summary>
        public void Destroy() { }
    }
}
