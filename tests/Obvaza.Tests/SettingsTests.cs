/*
 * Checks the stored program settings and the indented text parser. The language test restarts the
 * program three times. It shows that the menu language choice is written to Settings.ini and read
 * back at the next start, and that an unrecognized stored value leaves Localizer.Language as it
 * was. The parser tests walk the nested ArrayList entries that IndentParser.ParseIndented returns.
 */
using System.Collections;
using System.IO;
using System.Windows.Forms;
using tortatix;
using Xunit;

namespace Obvaza.Tests
{
    public class SettingsTests : TestSupport
    {
        [Fact]
        public void LanguageChoiceIsStoredAndRestoredAtTheNextStart()
        {
            Form1 form = this.StartProgram(false);
            // Choosing EN relabels the menus at once and writes language=en to the file.
            Get<ToolStripMenuItem>(form, "ENToolStripMenuItem").PerformClick();
            Assert.Equal("Files", Get<ToolStripMenuItem>(form, "FileToolStripMenuItem").Text);
            Assert.Contains("language=en", File.ReadAllLines("Settings.ini"));
            form.Close();

            // Setting a different value means the next start has to restore en from the file.
            Localizer.Language = "EUC_KR";
            form = this.StartProgram(false);
            Assert.Equal("en", Localizer.Language);
            Assert.Equal("Open Image", Get<ToolStripMenuItem>(form, "OpenPicToolStripMenuItem").Text);
            form.Close();

            // With fr in the file, startup keeps whatever Language already holds.
            File.WriteAllText("Settings.ini", "[program]\r\nlanguage=fr\r\n");
            Localizer.Language = "EUC_KR";
            this.StartProgram(false);
            Assert.Equal("EUC_KR", Localizer.Language);
        }

        [Fact]
        public void AboutShowsTheTitleAndClosesWithOk()
        {
            Form1 form = this.StartProgram(false);
            string title = null;
            // The callback is registered before the menu click because it has to act on the About
            // form while that form is open.
            AnswerModal(about =>
            {
                title = Get<Label>(about, "label1").Text;
                Get<Button>(about, "button1").PerformClick();
            }, typeof(SydeLia.About));

            Get<ToolStripMenuItem>(form, "AboutToolStripMenuItem").PerformClick();

            Assert.Equal(Form1.AppTitle, title);
        }

        /// <summary>
        /// Returns the string held by the KeyValueEntry at index in one parsed entry list.
        /// </summary>
        private static string Text(ArrayList entry, int index)
        {
            return ((KeyValueEntry)entry[index]).Value;
        }

        [Fact]
        public void ParserSplitsKeysAtTheColonAndDropsComments()
        {
            // Keys end at the first colon and values keep their leading space. A trailing #
            // comment is cut along with the space before it. A line starting with a colon gets an
            // empty key and keeps the whole line as its value. Comment-only and blank lines yield
            // no entry, and a leading dash is dropped from the key.
            ArrayList result = IndentParser.ParseIndented("a: 1\nb: 2 # note\n:x\n# whole line\n\n-c: 3");

            Assert.Equal(4, result.Count);
            Assert.Equal(new[] { "a", " 1" }, new[] { Text((ArrayList)result[0], 0), Text((ArrayList)result[0], 1) });
            Assert.Equal(new[] { "b", " 2" }, new[] { Text((ArrayList)result[1], 0), Text((ArrayList)result[1], 1) });
            Assert.Equal(new[] { "", ":x" }, new[] { Text((ArrayList)result[2], 0), Text((ArrayList)result[2], 1) });
            Assert.Equal(new[] { "c", " 3" }, new[] { Text((ArrayList)result[3], 0), Text((ArrayList)result[3], 1) });
        }

        [Fact]
        public void ParserPutsAnIndentedLineUnderTheEntryAbove()
        {
            // Each entry list holds the key, the value and a DepthEntry for its indent, followed
            // by its child entries. A line indented further than the one above becomes that
            // entry's child, so e, at four spaces, nests under d.
            ArrayList result = IndentParser.ParseIndented("a: 1\n  c: 3\n  d: 4\n    e: 5");

            Assert.Single(result);
            ArrayList parent = (ArrayList)result[0];
            Assert.Equal(5, parent.Count);
            ArrayList child = (ArrayList)parent[3];
            Assert.Equal("c", Text(child, 0));
            Assert.Equal(2, ((DepthEntry)child[2]).Value);
            ArrayList second = (ArrayList)parent[4];
            Assert.Equal("d", Text(second, 0));
            Assert.Equal("e", Text((ArrayList)second[3], 0));
        }
    }
}
