/*
 * Tests RegSupport, reached by reflection, in its INI-file mode: a section holding only a comment
 * must keep its header through a save, and must accept a new key.
 */
using System;
using System.IO;
using Xunit;

namespace EzStamp.Tests
{
    public class RegSupportTests
    {
        /// <summary>
        /// Section b holds only a comment line; every line ends with CRLF.
        /// </summary>
        const string Text = "[a]\r\nx = 1\r\n[b]\r\n; about b\r\n[c]\r\ny = 2\r\n";

        /// <summary>RegSupport in INI-file mode on a new file holding Text, read in.</summary>
        static object Ini(out string path)
        {
            path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.WriteAllText(path, Text);
            // RegSupport is found by name in the assembly holding DirHelper and built with an
            // empty first argument and the file path.
            Type t = typeof(DirHelper).Assembly.GetType("EzStamp.RegSupport");
            object rs = Activator.CreateInstance(t, string.Empty, path);
            t.GetProperty("RegistryType").SetValue(rs, Enum.Parse(t.GetNestedType("RegType"), "File"));
            Assert.True((bool)Call(rs, "ReadFile"));
            return rs;
        }

        /// <summary>
        /// Picks the public method by name and by the runtime types of args, so overloads match by
        /// argument type; no argument may be null, since GetType is called on each.
        /// </summary>
        static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, Array.ConvertAll(args, a => a.GetType())).Invoke(o, args);
        }

        [Fact]
        public void ASectionHoldingOnlyCommentsKeepsItsHeaderWhenSaved()
        {
            string path;
            object rs = Ini(out path);
            Assert.True((bool)Call(rs, "WriteFile"));
            // The saved text must equal the input exactly once newlines are turned into CRLF.
            Assert.Equal(Text, File.ReadAllText(path).Replace(Environment.NewLine, "\r\n"));
        }

        [Fact]
        public void AKeyWrittenToASectionHoldingOnlyCommentsIsStored()
        {
            string path;
            object rs = Ini(out path);
            Call(rs, "WriteString", "b", "z", "3");
            Assert.Equal("3", Call(rs, "ReadString", "b", "z", ""));
        }
    }
}
