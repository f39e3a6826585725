/*
 * The rules that reading rests on: ModuleFile's words, encodings and numbers, and the package list
 * that ModuleProcessor keeps in the strings.
 */
using System.Linq;
using System.Text;
using TorreNex.Processor.Modules;
using TorreNex.Processor.Modules.Helpers;
using Xunit;

namespace TorreNex.Processor.Tests
{
    public class ModuleFileTests
    {
        [Fact]
        public void ReadsWordsAcrossLineBreaksAndPadsPastTheEnd()
        {
            // Spaces, tabs, CRLF and blank lines all count as separators between words.
            var file = new ModuleFile(Encoding.ASCII.GetBytes("ab  c\r\n\n\td\n"));
            Assert.Equal("ab", file.ReadWord());
            // Asking for three words when only two remain pads the array with null, and reading
            // past the end keeps giving null.
            Assert.Equal(new[] { "c", "d", null }, file.ReadWords(3));
            Assert.Null(file.ReadWord());

            // Leading blank lines are skipped before the first word.
            Assert.Equal(new[] { "ab", "c" }, new ModuleFile(Encoding.ASCII.GetBytes("\n\nab c\n")).ReadWords(2));
            // Empty or whitespace-only data yields no word at all.
            foreach (var text in new[] { "", " \t ", "\r\n" })
            {
                Assert.Null(new ModuleFile(Encoding.ASCII.GetBytes(text)).ReadWord());
            }
        }

        [Fact]
        public void DecodesByByteOrderMarkElseCodePage1252()
        {
            // The same text behind a UTF-8 mark, behind a UTF-16 little-endian mark, and with no
            // mark must all read as the same two words.
            var utf8 = new byte[] { 239, 187, 191 }.Concat(Encoding.UTF8.GetBytes("caf\u00e9 x")).ToArray();
            var utf16 = new byte[] { 255, 254 }.Concat(Encoding.Unicode.GetBytes("caf\u00e9 x")).ToArray();
            var cp1252 = new byte[] { 99, 97, 102, 233, 32, 120 };
            foreach (var data in new[] { utf8, utf16, cp1252 })
            {
                Assert.Equal(new[] { "caf\u00e9", "x" }, new ModuleFile(data).ReadWords(2));
            }
        }

        [Fact]
        public void ParsesNegativeZeroAndOverflow()
        {
            Assert.Equal(0, ModuleFile.ParseInt64("-0"));
            // Doubles keep the sign of negative zero, and FormatDouble writes it with the minus
            // sign and six decimals.
            Assert.True(double.IsNegative(ModuleFile.ParseDouble("-0.0")));
            Assert.Equal("-0.000000", Op.FormatDouble(ModuleFile.ParseDouble("-0.0")));
            // Out-of-range integers clamp to long.MaxValue, and the negative one gives
            // long.MaxValue too.
            Assert.Equal(long.MaxValue, ModuleFile.ParseInt64("99999999999999999999"));
            Assert.Equal(long.MaxValue, ModuleFile.ParseInt64("-99999999999999999999"));
            Assert.Equal(-5, new ModuleFile(Encoding.ASCII.GetBytes("-5")).ReadInt64());
        }

        [Fact]
        public void PackageParsesAndPrintsNamesAndVersions()
        {
            var package = ModuleProcessor.Package.FromString("Foo{version=1.2}");
            Assert.Equal("Foo", package.Name);
            Assert.Equal("1.2", package.Version);
            // An empty version in braces reads as null, not as an empty string.
            Assert.Null(ModuleProcessor.Package.FromString("Foo{version=}").Version);
            Assert.Equal("Foo{version=1.2}", package.ToString());
            // FormatName turns the space and the '!' each into an underscore.
            Assert.Equal("My_Mod_", ModuleProcessor.Package.FormatName("My Mod!"));

            // Packages are split on {!}. One without braces gets a null version, which ToString
            // writes as an empty {version=} while ToStringv1 leaves versions out.
            var packages = ModuleProcessor.PackageCollection.FromString("A{version=1}{!}My_Mod");
            Assert.Equal(new[] { "A", "My_Mod" }, packages.Select(p => p.Name));
            Assert.Equal("A{version=1}{!}My_Mod{version=}", packages.ToString());
            Assert.Equal("A{!}My_Mod", packages.ToStringv1());
            // Contains matches "My Mod" against the stored My_Mod.
            Assert.True(packages.Contains("My Mod"));
            Assert.False(packages.Contains("B"));
            // An empty string still gives one package with an empty name, not an empty collection.
            Assert.Equal("", ModuleProcessor.PackageCollection.FromString("").Single().Name);
        }
    }
}
