// Stand-in for Word's interop assembly (Word is a host program these machines lack): a document that
// keeps, in order, the text typed into it, its paragraphs, its tables (cell texts) and the pictures
// inserted into it, and the text put in its page header. The selection always stands at the end of the
// document, or of the header while the view seeks it. SaveAs writes the document to the given path as
// plain text: the header line, then a line a paragraph, a line a table row with tab-separated cells, and
// a "[Picture: path]" line a picture. Fonts, alignment, borders and views are kept but not rendered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    public enum WdViewType
    {
        wdOutlineView = 2
    }

    public enum WdSeekView
    {
        wdSeekMainDocument = 0,
        wdSeekPrimaryHeader = 1
    }

    public enum WdParagraphAlignment
    {
        wdAlignParagraphLeft = 0,
        wdAlignParagraphCenter = 1
    }

    public enum WdUnits
    {
        wdLine = 5
    }

    public enum WdLineStyle
    {
        wdLineStyleSingle = 1
    }

    public interface Application
    {
        Application Application { get; }

        Documents Documents { get; }

        Window ActiveWindow { get; }

        Selection Selection { get; }
    }

    public class ApplicationClass : Application
    {
        private readonly Selection selection = new Selection();

        public ApplicationClass()
        {
            this.Documents = new Documents(this.selection);
            this.ActiveWindow = new Window(this.selection);
        }

        public Application Application
        {
            get { return this; }
        }

        public Documents Documents { get; private set; }

        public Window ActiveWindow { get; private set; }

        public Selection Selection
        {
            get { return this.selection; }
        }
    }

    public class Documents
    {
        private readonly Selection selection;

        internal Documents(Selection selection)
        {
            this.selection = selection;
        }

        /// <summary>
        /// Every argument is ignored, so no template is applied, unlike in Word; each call also
        /// replaces the document that the shared selection writes into.
        /// </summary>
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            this.selection.Document = new Document();
            return this.selection.Document;
        }
    }

    public class Window
    {
        public readonly View View = new View();

        public readonly Pane ActivePane;

        internal Window(Selection selection)
        {
            selection.View = this.View;
            this.ActivePane = new Pane(selection);
        }
    }

    public class Pane
    {
        public readonly Selection Selection;

        internal Pane(Selection selection)
        {
            this.Selection = selection;
        }
    }

    public class View
    {
        public WdViewType Type;

        public WdSeekView SeekView;
    }

    public class ParagraphFormat
    {
        public WdParagraphAlignment Alignment;

        public float LineSpacing;
    }

    public class Font
    {
        public float Size;

        public int Bold;
    }

    public class Range
    {
        public readonly Font Font = new Font();

        public string Text = "";
    }

    public class Selection
    {
        internal Document Document;

        internal View View;

        public readonly ParagraphFormat ParagraphFormat = new ParagraphFormat();

        public readonly Font Font = new Font();

        /// <summary>
        /// Each read gives a new Range that belongs to no document, so text or font set on it is
        /// lost, whereas Word's Selection.Range stands for the selected part of the document.
        /// </summary>
        public Range Range
        {
            get { return new Range(); }
        }

        public InlineShapes InlineShapes
        {
            get { return new InlineShapes(this.Document); }
        }

        public void InsertAfter(string Text)
        {
            this.TypeText(Text);
        }

        public void TypeText(string Text)
        {
            if (this.View.SeekView == WdSeekView.wdSeekPrimaryHeader)
            {
                this.Document.Header += Text;
            }
            else
            {
                this.Document.Type(Text);
            }
        }

        /// <summary>
        /// This always ends a paragraph of the main document, even while the header is sought,
        /// where Word would break the header's paragraph instead.
        /// </summary>
        public void TypeParagraph()
        {
            this.Document.Add(null);
        }

        /// <summary>The selection already stands at the end, so it does not move.</summary>
        public int MoveDown(ref object Unit, ref object Count, ref object Extend)
        {
            return 0;
        }
    }

    public class InlineShapes
    {
        private readonly Document document;

        internal InlineShapes(Document document)
        {
            this.document = document;
        }

        /// <summary>
        /// The returned value is the file name string, not an InlineShape as in Word, and the link,
        /// save and range arguments are ignored.
        /// </summary>
        public object AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Range)
        {
            this.document.Add("[Picture: " + FileName + "]");
            return FileName;
        }
    }

    public class Borders
    {
        public WdLineStyle OutsideLineStyle;

        public WdLineStyle InsideLineStyle;
    }

    public class Cell
    {
        public readonly Range Range = new Range();
    }

    public class Table
    {
        private readonly Cell[,] cells;

        public readonly Borders Borders = new Borders();

        internal Table(int rows, int columns)
        {
            this.cells = new Cell[rows, columns];
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    this.cells[row, column] = new Cell();
                }
            }
        }

        /// <summary>Rows and columns count from 1, as in Word.</summary>
        public Cell Cell(int Row, int Column)
        {
            return this.cells[Row - 1, Column - 1];
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            for (int row = 0; row < this.cells.GetLength(0); row++)
            {
                for (int column = 0; column < this.cells.GetLength(1); column++)
                {
                    text.Append(column == 0 ? "" : "\t").Append(this.cells[row, column].Range.Text);
                }
                text.AppendLine();
            }
            return text.ToString().TrimEnd('\r', '\n');
        }
    }

    public class Tables
    {
        private readonly Document document;

        internal Tables(Document document)
        {
            this.document = document;
        }

        /// <summary>
        /// The Range argument is ignored; the table always goes at the end of the document, after
        /// the paragraph it closes.
        /// </summary>
        public Table Add(Range Range, int NumRows, int NumColumns, ref object DefaultTableBehavior, ref object AutoFitBehavior)
        {
            Table table = new Table(NumRows, NumColumns);
            this.document.Add(table);
            return table;
        }
    }

    public class Document
    {
        private readonly List<object> content = new List<object>();

        private readonly StringBuilder paragraph = new StringBuilder();

        internal string Header = "";

        public readonly Tables Tables;

        public Document()
        {
            this.Tables = new Tables(this);
        }

        internal void Type(string text)
        {
            this.paragraph.Append(text);
        }

        /// <summary>Ends the paragraph being typed, then adds the block (a table or a picture) if any.</summary>
        internal void Add(object block)
        {
            this.content.Add(this.paragraph.ToString());
            this.paragraph.Length = 0;
            if (block != null)
            {
                this.content.Add(block);
            }
        }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
            List<string> lines = new List<string>();
            lines.Add(this.Header);
            foreach (object block in this.content)
            {
                lines.Add(block.ToString());
            }
            lines.Add(this.paragraph.ToString());
            File.WriteAllLines(Convert.ToString(FileName), lines, System.Text.Encoding.UTF8);
        }
    }
}
