// Stand-in for iText 7 (the itext7 package is not served here): the iText 7 types and members that
// CalriMex.Droid's PDFService calls, in iText 7's namespaces. They only collect what the app
// builds; layout and writing are handed to iTextSharp.LGPLv2.Core (A4, Helvetica with WinAnsi
// encoding, so the text stays real text and Spanish accents print).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TS = iTextSharp.text;
using TSP = iTextSharp.text.pdf;

namespace iText.IO.Image
{
    public class ImageData
    {
        internal readonly TS.Image Native;
        internal ImageData(TS.Image native) { Native = native; }
    }

    public static class ImageDataFactory
    {
        // Throws on bytes that are no known image format, as iText 7 does.
        public static ImageData Create(byte[] bytes) => new ImageData(TS.Image.GetInstance(bytes));
    }
}

namespace iText.Kernel.Colors
{
    public class Color
    {
        internal readonly TS.BaseColor Native;
        internal Color(TS.BaseColor native) { Native = native; }
    }

    public class DeviceRgb : Color
    {
        public DeviceRgb(int r, int g, int b) : base(new TS.BaseColor(r, g, b)) { }
    }

    public class DeviceGray : Color
    {
        public DeviceGray(float value) : base(new TSP.GrayColor(value)) { }
    }

    public static class ColorConstants
    {
        public static readonly Color WHITE = new DeviceRgb(255, 255, 255);
    }
}

namespace iText.Kernel.Geom
{
    public class PageSize
    {
        public static readonly PageSize A4 = new PageSize(TS.PageSize.A4);
        internal readonly TS.Rectangle Native;
        private PageSize(TS.Rectangle native) { Native = native; }
    }
}

namespace iText.Kernel.Pdf
{
    public class PdfWriter
    {
        internal readonly Stream Stream;
        internal readonly bool OwnsStream;

        // Like iText 7, opening by path creates (or replaces) the file at once.
        public PdfWriter(string path)
        {
            Stream = new FileStream(path, FileMode.Create, FileAccess.Write);
            OwnsStream = true;
        }

        // The caller owns the stream and disposes it after Document.Close().
        public PdfWriter(Stream stream) { Stream = stream; }
    }

    public class PdfDocument
    {
        internal readonly PdfWriter Writer;
        public PdfDocument(PdfWriter writer) { Writer = writer; }
    }
}

namespace iText.Layout.Properties
{
    public enum TextAlignment { LEFT, CENTER, RIGHT }
    public enum VerticalAlignment { MIDDLE }
    public enum HorizontalAlignment { LEFT }

    public class UnitValue
    {
        internal readonly float Value;
        private UnitValue(float value) { Value = value; }

        public static UnitValue CreatePercentValue(float percent) => new UnitValue(percent);

        // The weights become percentages of the table width, summing to 100.
        public static UnitValue[] CreatePercentArray(float[] weights)
        {
            float sum = weights.Sum();
            return weights.Select(w => new UnitValue(w * 100 / sum)).ToArray();
        }
    }
}

namespace iText.Layout.Borders
{
    public abstract class Border
    {
        // As in iText 7, "no border" is a null border.
        public static readonly Border NO_BORDER = null;
    }
}

namespace iText.Layout.Element
{
    using iText.IO.Image;
    using iText.Kernel.Colors;
    using iText.Layout.Borders;
    using iText.Layout.Properties;

    public class Image
    {
        private readonly ImageData data;
        private float? height;

        public Image(ImageData data) { this.data = data; }

        // Height in points; the width follows the image's proportions.
        public Image SetHeight(float height) { this.height = height; return this; }

        internal TS.Image ToNative()
        {
            var img = TS.Image.GetInstance(data.Native);
            if (height is float h)
                img.ScaleAbsolute(img.Width * h / img.Height, h);
            return img;
        }
    }

    public class Paragraph
    {
        // iText 7's default font: Helvetica 12, black; paragraphs have 4 pt margins and 1.35 leading.
        internal static readonly TSP.BaseFont Helvetica =
            TSP.BaseFont.CreateFont(TSP.BaseFont.HELVETICA, TSP.BaseFont.WINANSI, TSP.BaseFont.NOT_EMBEDDED);

        internal readonly string Text;
        internal float FontSize = 12;
        internal VerticalAlignment? VAlign;
        private readonly List<Image> images = new List<Image>();
        private Color fontColor;
        private TextAlignment? align;

        public Paragraph(string text) { Text = text ?? ""; }

        public Paragraph Add(Image image) { images.Add(image); return this; }
        public Paragraph SetFontSize(float size) { FontSize = size; return this; }
        public Paragraph SetFontColor(Color color) { fontColor = color; return this; }
        public Paragraph SetTextAlignment(TextAlignment alignment) { align = alignment; return this; }
        public Paragraph SetVerticalAlignment(VerticalAlignment alignment) { VAlign = alignment; return this; }

        internal TS.Paragraph ToNative()
        {
            var font = new TS.Font(Helvetica, FontSize, TS.Font.NORMAL, fontColor?.Native ?? TS.BaseColor.Black);
            var p = new TS.Paragraph(Text, font) { SpacingBefore = 4, SpacingAfter = 4 };
            p.SetLeading(0, 1.35f);
            foreach (var image in images)
                p.Add(new TS.Chunk(image.ToNative(), 0, 0, true));
            if (align is TextAlignment a)
                p.Alignment = a == TextAlignment.CENTER ? TS.Element.ALIGN_CENTER
                    : a == TextAlignment.RIGHT ? TS.Element.ALIGN_RIGHT : TS.Element.ALIGN_LEFT;
            return p;
        }
    }

    public class Cell
    {
        internal readonly int Colspan;
        internal readonly List<Paragraph> Content = new List<Paragraph>();
        private readonly int rowspan;
        private bool borderSet;
        private Border border;
        private Color background;

        public Cell() : this(1, 1) { }
        public Cell(int rowspan, int colspan) { this.rowspan = rowspan; Colspan = colspan; }

        public Cell Add(Paragraph paragraph) { Content.Add(paragraph); return this; }
        public Cell SetBorder(Border border) { this.border = border; borderSet = true; return this; }
        public Cell SetBackgroundColor(Color color) { background = color; return this; }

        // Width the content needs on one line: text, 2 pt padding each side, the border and a little air.
        internal float ContentWidth() =>
            Content.Select(p => Paragraph.Helvetica.GetWidthPoint(p.Text, p.FontSize)).DefaultIfEmpty(0).Max() + 10;

        internal TSP.PdfPCell ToNative()
        {
            // iText 7's default cell: 0.5 pt black box, 2 pt padding.
            var c = new TSP.PdfPCell { Colspan = Colspan, Rowspan = rowspan, Padding = 2, BorderWidth = 0.5f };
            if (borderSet && border == null)
                c.Border = TS.Rectangle.NO_BORDER;
            if (background != null)
                c.BackgroundColor = background.Native;
            foreach (var p in Content)
            {
                c.AddElement(p.ToNative());
                if (p.VAlign == VerticalAlignment.MIDDLE)
                    c.VerticalAlignment = TS.Element.ALIGN_MIDDLE;
            }
            return c;
        }
    }

    public class Table
    {
        private readonly float[] weights;
        private readonly List<Cell> cells = new List<Cell>();
        private UnitValue width;
        private HorizontalAlignment? align;

        public Table(int numColumns) { weights = Enumerable.Repeat(1f, numColumns).ToArray(); }
        public Table(UnitValue[] columnWidths) { weights = columnWidths.Select(u => u.Value).ToArray(); }

        public Table SetWidth(UnitValue width) { this.width = width; return this; }
        public Table SetHorizontalAlignment(HorizontalAlignment alignment) { align = alignment; return this; }
        public Table AddCell(Cell cell) { cells.Add(cell); return this; }

        internal TSP.PdfPTable ToNative(float availableWidth)
        {
            var t = new TSP.PdfPTable(weights.Length);
            if (width != null)
            {
                t.SetWidths(weights);
                t.WidthPercentage = width.Value;
            }
            else
            {
                // Without a width iText 7 fits the columns to their content: each column takes the
                // widest cell over it, a spanning cell's need shared among its columns.
                var need = new float[weights.Length];
                int col = 0;
                foreach (var cell in cells)
                {
                    int span = System.Math.Min(cell.Colspan, weights.Length - col);
                    for (int i = 0; i < span; i++)
                        need[col + i] = System.Math.Max(need[col + i], cell.ContentWidth() / span);
                    col = (col + span) % weights.Length;
                }
                for (int i = 0; i < need.Length; i++)
                    need[i] = System.Math.Max(need[i], 6);
                float total = need.Sum();
                t.SetWidths(need);
                if (total < availableWidth) { t.TotalWidth = total; t.LockedWidth = true; }
                else t.WidthPercentage = 100;
            }
            t.HorizontalAlignment = align == HorizontalAlignment.LEFT ? TS.Element.ALIGN_LEFT : TS.Element.ALIGN_CENTER;
            t.SpacingBefore = 0;
            t.SpacingAfter = 0;
            foreach (var cell in cells)
                t.AddCell(cell.ToNative());
            // iTextSharp drops an unfinished last row; iText 7 prints it, so fill it with blank cells.
            t.DefaultCell.Border = TS.Rectangle.NO_BORDER;
            t.CompleteRow();
            return t;
        }
    }
}

namespace iText.Layout
{
    using iText.Kernel.Geom;
    using iText.Kernel.Pdf;
    using iText.Layout.Element;

    public class Document
    {
        private readonly TS.Document doc;
        private readonly PdfWriter writer;

        // iText 7's default page margins are 36 pt.
        public Document(PdfDocument pdfDoc, PageSize pageSize)
        {
            writer = pdfDoc.Writer;
            doc = new TS.Document(pageSize.Native, 36, 36, 36, 36);
            var native = TSP.PdfWriter.GetInstance(doc, writer.Stream);
            // A stream the caller passed in stays open for the caller to dispose.
            native.CloseStream = writer.OwnsStream;
            doc.Open();
        }

        public Document Add(Paragraph paragraph) { doc.Add(paragraph.ToNative()); return this; }
        public Document Add(Table table) { doc.Add(table.ToNative(doc.Right - doc.Left)); return this; }

        public void Close()
        {
            doc.Close();
            if (!writer.OwnsStream)
                writer.Stream.Flush();
        }
    }
}
