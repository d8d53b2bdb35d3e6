/*
 * Builds PDF reports for a financing record on Android with iText: an account statement from
 * EstadoCuenta movements and a payment schedule from Cronograma installments, each in two
 * variants. The variants without a Context write to a file path under the public Downloads folder.
 * The variants taking a Context insert an entry in the MediaStore Downloads collection and write
 * through the output stream it returns. Every method first stores the generated file name in
 * SesionHelper under "FileName", then lays out the same page: logo, title, a borderless
 * four-column summary table and a full-width data table with one row per list item. The assembly
 * attribute registers the class with the Xamarin.Forms DependencyService, so shared code can
 * resolve IPDFService to it.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Util;
using Android.Widget;
using iText.IO.Image;
using iText.Kernel.Colors;
using iText.Kernel.Pdf;
using iText.Layout;
using iText.Layout.Borders;
using iText.Layout.Element;
using iText.Layout.Properties;
using CalriMex.Droid.Services;
using CalriMex.Helpers;
using CalriMex.Models;
using CalriMex.Services;
using Environment=Android.OS.Environment;

[assembly: Xamarin.Forms.Dependency(typeof(PDFService))]
namespace CalriMex.Droid.Services
{
    /// <summary>
    /// The class has no fields, so each call builds its own writer, document and tables. Nothing
    /// carries from one call to the next except the "FileName" session value, which the latest call
    /// overwrites.
    /// </summary>
    public class PDFService: IPDFService
    {
        /// <summary>
        /// Writes the account statement straight to a file path. obj, obj.Cliente, obj.Fondo and
        /// list must be non-null, and logo must hold image bytes that ImageDataFactory recognizes.
        /// Otherwise an exception ends the method before Close, leaving the file that PdfWriter
        /// already created unfinished. An empty list yields a data table with only its header row.
        /// </summary>
        public void CreatePdfEstadoCuenta(Financiamiento obj, ObservableCollection<EstadoCuenta> list, byte[] logo)
        {
            // The file name is the prefix plus the financing code, so code F-17 gives
            // EstadoDeCuentaF-17.pdf. A second statement for the same code targets the same path.
            var filename = "EstadoDeCuenta"+obj.CodigoFinanciamiento+".pdf";
            // Resolves the shared Downloads folder on primary external storage; ToString yields
            // its absolute path, which is combined with the name below.
            var sdcard = Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads).ToString();
            String path = System.IO.Path.Combine(sdcard, filename);
            // The name is recorded before any file work, so callers can read it back under
            // "FileName" once the method returns.
            SesionHelper.SetObject("FileName", filename);
            FileInfo file = new FileInfo(path);
            // Makes sure the Downloads folder exists before PdfWriter opens the path.
            // DirectoryInfo.Create does nothing when the folder is already there.
            file.Directory.Create();
            // Writer, PdfDocument and Document form iText's chain: layout elements added to the
            // document are rendered into pages and serialized by the writer into the file. A4 is
            // 595 by 842 points.
            PdfWriter writer = new PdfWriter(path);
            PdfDocument pdf = new PdfDocument(writer);
            Document document = new Document(pdf, iText.Kernel.Geom.PageSize.A4);
            Image img = new Image(ImageDataFactory.Create(logo));
            // The height is in points, 64 of the A4 page's 842.
            img.SetHeight(64);
            // Wrapping the image in a paragraph places it as its own block at the top of the first
            // page.
            document.Add(new Paragraph("").Add(img));
            document.Add(
                new Paragraph("ESTADO DE CUENTA")
                    .SetFontSize(20));
            // A paragraph holding a single space serves as a blank line between the title and the
            // summary.
            document.Add(new Paragraph(" "));
            // The summary has four columns and every cell below spans two, so each label/value
            // pair fills exactly one row. The rows are Cliente, Fondo, Código, a spacer, then
            // Financiamiento.
            Table detail = new Table(4);
            detail.SetHorizontalAlignment(HorizontalAlignment.LEFT);

            var cell = new Cell(1, 2).Add(new Paragraph("Cliente"));
            cell.SetBorder(Border.NO_BORDER);
            detail.AddCell(cell);

            // The full name joins given names, paternal surname and maternal surname with spaces.
            // A null part concatenates as an empty string. The ": " prefix keeps the colons lined
            // up at the start of the value column.
            cell = new Cell(1, 2).Add(new Paragraph(": "+obj.Cliente.Nombres+" "+obj.Cliente.ApellidoPaterno+" "+obj.Cliente.ApellidoMaterno));
            cell.SetBorder(Border.NO_BORDER);
            detail.AddCell(cell);

            cell = new Cell(1, 2).Add(new Paragraph("Fondo"));
            cell.SetBorder(Border.NO_BORDER);
            detail.AddCell(cell);

            cell = new Cell(1, 2).Add(new Paragraph(": "+obj.Fondo.NombreFondo));
            cell.SetBorder(Border.NO_BORDER);
            detail.AddCell(cell);

            cell = new Cell(1, 2).Add(new Paragraph("Código"));
            cell.SetBorder(Border.NO_BORDER);
            detail.AddCell(cell);

            cell = new Cell(1, 2).Add(new Paragraph(": "+obj.CodigoFinanciamiento));
            cell.SetBorder(Border.NO_BORDER);
            detail.AddCell(cell);

            // A single cell spanning all four columns makes a borderless blank row between the
            // identity lines and the amount.
            detail.AddCell(new Cell(1, 4).SetBorder(Border.NO_BORDER).Add(new Paragraph(" ")));

            cell = new Cell(1, 2).Add(new Paragraph("Financiamiento"));
            cell.SetBorder(Border.NO_BORDER);
            detail.AddCell(cell);
            // The "#,##0.00" pattern prints 5 as "5.00" and 1234.5 as "1,234.50".
            cell = new Cell(1, 2).Add(new Paragraph(": " + obj.Simbolo + " " + decimal
                .Round(obj.MontoFinanciamiento, 2).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture)));
            cell.SetBorder(Border.NO_BORDER);
            detail.AddCell(cell);

            // The summary goes into the document whole, after all of its cells are in place.
            document.Add(detail);
            document.Add(new Paragraph(" "));

            // The weights 2,2,8,2,2 total 16 and are scaled to the table width. The description
            // gets 8/16 = 50%, and each other column gets 2/16 = 12.5%. Cells fill left to right
            // and wrap after every fifth, so each row must add exactly five cells or later rows
            // shift.
            Table table = new Table(UnitValue.CreatePercentArray(new float[]{ 2, 2, 8,2,2}));
            // A width of 100% stretches the table across the page between the margins.
            table.SetWidth(UnitValue.CreatePercentValue(100));

            // The header fill is RGB 0,54,96, a dark blue, paired with white text in each header
            // paragraph.
            var color = new DeviceRgb(0,54,96);
            // Header cells are added with AddCell, not AddHeaderCell. They form an ordinary first
            // row that is not repeated when the table continues on a later page.
            Cell headCell = new Cell().SetBackgroundColor(color);
            Paragraph headParagraph = new Paragraph("FECHA").SetFontColor(ColorConstants.WHITE);
            headParagraph.SetTextAlignment(TextAlignment.CENTER);
            headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
            headCell.Add(headParagraph);
            table.AddCell(headCell);

            headCell = new Cell().SetBackgroundColor(color);
            headParagraph = new Paragraph("N° CUOTA").SetFontColor(ColorConstants.WHITE);
            headParagraph.SetTextAlignment(TextAlignment.CENTER);
            headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
            headCell.Add(headParagraph);
            table.AddCell(headCell);

            headCell = new Cell().SetBackgroundColor(color);
            headParagraph = new Paragraph("DESCRIPCIÓN").SetFontColor(ColorConstants.WHITE);
            headParagraph.SetTextAlignment(TextAlignment.CENTER);
            headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
            headCell.Add(headParagraph);
            table.AddCell(headCell);

            headCell = new Cell().SetBackgroundColor(color);
            headParagraph = new Paragraph("MONTO (S/)").SetFontColor(ColorConstants.WHITE);
            headParagraph.SetTextAlignment(TextAlignment.CENTER);
            headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
            headCell.Add(headParagraph);
            table.AddCell(headCell);

            headCell = new Cell().SetBackgroundColor(color);
            headParagraph = new Paragraph("SALDO (S/)").SetFontColor(ColorConstants.WHITE);
            headParagraph.SetTextAlignment(TextAlignment.CENTER);
            headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
            headCell.Add(headParagraph);
            table.AddCell(headCell);

            // Each movement adds one row in header order: date, installment number, description,
            // amount, balance.
            foreach (EstadoCuenta p in list)
            {
                var dataCell = new Cell();
                // dd/MM/yyyy pads day and month to two digits. No culture is passed, so the / is
                // replaced by the current culture's date separator.
                dataCell.Add(new Paragraph(p.FechaOperacion.ToString("dd/MM/yyyy")).SetFontSize(10).SetTextAlignment(TextAlignment.CENTER));
                table.AddCell(dataCell);

                dataCell = new Cell();
                dataCell.Add(new Paragraph(p.NroCuota.ToString()).SetFontSize(10).SetTextAlignment(TextAlignment.CENTER));
                table.AddCell(dataCell);

                dataCell = new Cell();
                // Descriptions are left-aligned and wrap inside the widest column.
                dataCell.Add(new Paragraph(p.Descripcion).SetFontSize(10).SetTextAlignment(TextAlignment.LEFT));
                table.AddCell(dataCell);

                // Only the abono TipoMovimiento ("0002") shows MontoAbono; any other value, null
                // included, shows MontoCargo. Each branch adds exactly one cell, which keeps every
                // row at five cells.
                if (p.TipoMovimiento != Constantes.TipoMovimientoAbono) {
                    dataCell = new Cell();
                    // decimal.Round uses banker's rounding before formatting: 12.345 becomes 12.34
                    // and 12.355 becomes 12.36. InvariantCulture keeps comma thousands and dot
                    // decimals whatever the device locale.
                    dataCell.Add(new Paragraph(decimal.Round(p.MontoCargo, 2).ToString("#,##0.00", System.Globalization.CultureInfo
                        .InvariantCulture)).SetFontSize(10).SetTextAlignment(TextAlignment.RIGHT));
                    table.AddCell(dataCell);
                }
                else {
                    dataCell = new Cell();
                    dataCell.Add(new Paragraph(decimal.Round(p.MontoAbono, 2).ToString("#,##0.00", System.Globalization.CultureInfo
                        .InvariantCulture)).SetFontSize(10).SetTextAlignment(TextAlignment.RIGHT));
                    table.AddCell(dataCell);
                }

                dataCell = new Cell();
                // The balance is right-aligned like the amount, so decimal points line up down
                // both money columns.
                dataCell.Add(new Paragraph(decimal.Round(p.MontoSaldo, 2).ToString("#,##0.00", System.Globalization.CultureInfo
                    .InvariantCulture)).SetFontSize(10).SetTextAlignment(TextAlignment.RIGHT));
                table.AddCell(dataCell);
            }
            // The whole table is added after the loop. Rows that do not fit on the current page
            // continue on new A4 pages.
            document.Add(table);

            // Close finishes the PDF structure and releases the file. Without it, the file on disk
            // is not a complete PDF.
            document.Close();
        }

        /// <summary>
        /// Writes the same account statement as CreatePdfEstadoCuenta, but through MediaStore, so
        /// it needs a Context for its ContentResolver. MediaStore.Downloads and the RelativePath
        /// column exist only from Android 10 (API level 29). If the insert yields no URI, the
        /// method logs and returns without writing a PDF.
        /// </summary>
        public void CreatePdfEstadoCuenta2(Context context, Financiamiento obj, ObservableCollection<EstadoCuenta> list, byte[] logo)
        {
            var filename = "EstadoDeCuenta"+obj.CodigoFinanciamiento+".pdf";
            var sdcard = Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads).ToString();
            String path = System.IO.Path.Combine(sdcard, filename);
            // The name is stored before the MediaStore insert, so it is in the session even when
            // the method returns early on a null URI.
            SesionHelper.SetObject("FileName", filename);

            // Save to Downloads via MediaStore API
            ContentValues contentValues = new ContentValues();
            // DisplayName is the name shown in the Downloads collection, MimeType marks the entry
            // as a PDF, and RelativePath places it in the Download folder of shared storage.
            contentValues.Put(MediaStore.IMediaColumns.DisplayName, filename);
            contentValues.Put(MediaStore.IMediaColumns.MimeType, "application/pdf");
            contentValues.Put(MediaStore.IMediaColumns.RelativePath, Environment.DirectoryDownloads);

            // Gets the content URI of the Downloads collection on the primary external volume.
            // Insert adds an entry there and returns that entry's URI.
            var uri = MediaStore.Downloads.GetContentUri(MediaStore.VolumeExternal);
            Android.Net.Uri fileUri = context.ContentResolver.Insert(uri, contentValues);

            // ContentResolver.Insert returns null when the provider cannot create the entry.
            // Returning here writes nothing; the only trace is the error logged under the "PDF"
            // tag.
            if (fileUri == null)
            {
                Log.Error("PDF", "Error al crear URI en MediaStore");
                return;
            }

            // The stream belongs to this method. The using block disposes it after document.Close
            // has flushed the PDF into it.
            using (var outputStream = context.ContentResolver.OpenOutputStream(fileUri))
            {
                // PdfWriter wraps the resolver's stream instead of a path; from here the layout
                // matches the path-based statement step for step.
                PdfWriter writer = new PdfWriter(outputStream);
                PdfDocument pdf = new PdfDocument(writer);
                Document document = new Document(pdf, iText.Kernel.Geom.PageSize.A4);
                Image img = new Image(ImageDataFactory.Create(logo));
                img.SetHeight(64);
                document.Add(new Paragraph("").Add(img));
                document.Add(
                    new Paragraph("ESTADO DE CUENTA")
                        .SetFontSize(20));
                document.Add(new Paragraph(" "));
                // Same four-column summary: paired two-column spans give one label/value pair per
                // row, with a full-width spacer before Financiamiento.
                Table detail = new Table(4);
                detail.SetHorizontalAlignment(HorizontalAlignment.LEFT);

                var cell = new Cell(1, 2).Add(new Paragraph("Cliente"));
                cell.SetBorder(Border.NO_BORDER);
                detail.AddCell(cell);

                cell = new Cell(1, 2).Add(new Paragraph(": " + obj.Cliente.Nombres + " " + obj.Cliente.ApellidoPaterno + " " + obj.Cliente.ApellidoMaterno));
                cell.SetBorder(Border.NO_BORDER);
                detail.AddCell(cell);

                cell = new Cell(1, 2).Add(new Paragraph("Fondo"));
                cell.SetBorder(Border.NO_BORDER);
                detail.AddCell(cell);

                cell = new Cell(1, 2).Add(new Paragraph(": " + obj.Fondo.NombreFondo));
                cell.SetBorder(Border.NO_BORDER);
                detail.AddCell(cell);

                cell = new Cell(1, 2).Add(new Paragraph("Código"));
                cell.SetBorder(Border.NO_BORDER);
                detail.AddCell(cell);

                cell = new Cell(1, 2).Add(new Paragraph(": " + obj.CodigoFinanciamiento));
                cell.SetBorder(Border.NO_BORDER);
                detail.AddCell(cell);

                detail.AddCell(new Cell(1, 4).SetBorder(Border.NO_BORDER).Add(new Paragraph(" ")));

                cell = new Cell(1, 2).Add(new Paragraph("Financiamiento"));
                cell.SetBorder(Border.NO_BORDER);
                detail.AddCell(cell);
                cell = new Cell(1, 2).Add(new Paragraph(": " + obj.Simbolo + " " + decimal
                    .Round(obj.MontoFinanciamiento, 2).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture)));
                cell.SetBorder(Border.NO_BORDER);
                detail.AddCell(cell);

                document.Add(detail);
                document.Add(new Paragraph(" "));

                // Same 2,2,8,2,2 weights: the description takes 50% and the four other columns
                // 12.5% each, so each row needs five cells.
                Table table = new Table(UnitValue.CreatePercentArray(new float[] { 2, 2, 8, 2, 2 }));
                table.SetWidth(UnitValue.CreatePercentValue(100));

                // Same dark-blue header with white text, added as a plain first row and not
                // repeated on later pages.
                var color = new DeviceRgb(0, 54, 96);
                Cell headCell = new Cell().SetBackgroundColor(color);
                Paragraph headParagraph = new Paragraph("FECHA").SetFontColor(ColorConstants.WHITE);
                headParagraph.SetTextAlignment(TextAlignment.CENTER);
                headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
                headCell.Add(headParagraph);
                table.AddCell(headCell);

                headCell = new Cell().SetBackgroundColor(color);
                headParagraph = new Paragraph("N° CUOTA").SetFontColor(ColorConstants.WHITE);
                headParagraph.SetTextAlignment(TextAlignment.CENTER);
                headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
                headCell.Add(headParagraph);
                table.AddCell(headCell);

                headCell = new Cell().SetBackgroundColor(color);
                headParagraph = new Paragraph("DESCRIPCIÓN").SetFontColor(ColorConstants.WHITE);
                headParagraph.SetTextAlignment(TextAlignment.CENTER);
                headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
                headCell.Add(headParagraph);
                table.AddCell(headCell);

                headCell = new Cell().SetBackgroundColor(color);
                headParagraph = new Paragraph("MONTO (S/)").SetFontColor(ColorConstants.WHITE);
                headParagraph.SetTextAlignment(TextAlignment.CENTER);
                headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
                headCell.Add(headParagraph);
                table.AddCell(headCell);

                headCell = new Cell().SetBackgroundColor(color);
                headParagraph = new Paragraph("SALDO (S/)").SetFontColor(ColorConstants.WHITE);
                headParagraph.SetTextAlignment(TextAlignment.CENTER);
                headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
                headCell.Add(headParagraph);
                table.AddCell(headCell);

                // Each movement adds five cells. An empty list leaves the table with only its
                // header row.
                foreach (EstadoCuenta p in list)
                {
                    var dataCell = new Cell();
                    dataCell.Add(new Paragraph(p.FechaOperacion.ToString("dd/MM/yyyy")).SetFontSize(10).SetTextAlignment(TextAlignment.CENTER));
                    table.AddCell(dataCell);

                    dataCell = new Cell();
                    dataCell.Add(new Paragraph(p.NroCuota.ToString()).SetFontSize(10).SetTextAlignment(TextAlignment.CENTER));
                    table.AddCell(dataCell);

                    dataCell = new Cell();
                    dataCell.Add(new Paragraph(p.Descripcion).SetFontSize(10).SetTextAlignment(TextAlignment.LEFT));
                    table.AddCell(dataCell);
                    // Same rule as the path-based statement: only an abono shows MontoAbono, and
                    // either branch adds exactly one cell.
                    if (p.TipoMovimiento != Constantes.TipoMovimientoAbono)
                    {
                        dataCell = new Cell();
                        // Rounding happens before formatting: decimal.Round(-3.005m, 2) gives
                        // -3.00 under banker's rounding, which prints as "-3.00".
                        dataCell.Add(new Paragraph(decimal.Round(p.MontoCargo, 2).ToString("#,##0.00", System.Globalization.CultureInfo
                            .InvariantCulture)).SetFontSize(10).SetTextAlignment(TextAlignment.RIGHT));
                        table.AddCell(dataCell);
                    }
                    else
                    {
                        dataCell = new Cell();
                        dataCell.Add(new Paragraph(decimal.Round(p.MontoAbono, 2).ToString("#,##0.00", System.Globalization.CultureInfo
                            .InvariantCulture)).SetFontSize(10).SetTextAlignment(TextAlignment.RIGHT));
                        table.AddCell(dataCell);
                    }

                    dataCell = new Cell();
                    // The balance uses the same round-then-format steps and the same right
                    // alignment as the amount column.
                    dataCell.Add(new Paragraph(decimal.Round(p.MontoSaldo, 2).ToString("#,##0.00", System.Globalization.CultureInfo
                        .InvariantCulture)).SetFontSize(10).SetTextAlignment(TextAlignment.RIGHT));
                    table.AddCell(dataCell);
                }
                document.Add(table);

                // Close must run inside the using block, before the stream is disposed, so the
                // finished PDF reaches the MediaStore entry.
                document.Close();
            }
        }
        
        /// <summary>
        /// Writes the payment schedule through MediaStore, with the same Context, API-level and
        /// null-URI behavior as CreatePdfEstadoCuenta2. It differs from the statement in its file
        /// prefix, a larger title, an extra Plazo row in the summary and a six-column, gray-headed
        /// installment table.
        /// </summary>
        public void CreatePdfCronogramaPagos2(Context context, Financiamiento obj, ObservableCollection<Cronograma> list, byte[] logo)
        {
            // The CronogramaDePago prefix keeps schedules apart from statements for the same code:
            // code 42 gives CronogramaDePago42.pdf rather than EstadoDeCuenta42.pdf.
            var filename = "CronogramaDePago"+obj.CodigoFinanciamiento+".pdf";
            var sdcard = Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads).ToString();
            String path = System.IO.Path.Combine(sdcard, filename);
            // This overwrites any name a previous report stored under the same session key.
            SesionHelper.SetObject("FileName", filename);
            
            // Save to Downloads via MediaStore API
            ContentValues contentValues = new ContentValues();
            contentValues.Put(MediaStore.IMediaColumns.DisplayName, filename);
            contentValues.Put(MediaStore.IMediaColumns.MimeType, "application/pdf");
            contentValues.Put(MediaStore.IMediaColumns.RelativePath, Environment.DirectoryDownloads);

            var uri = MediaStore.Downloads.GetContentUri(MediaStore.VolumeExternal);
            // Inserts the Downloads entry with the display name, MIME type and relative path set
            // above. A null result means no entry was created.
            Android.Net.Uri fileUri = context.ContentResolver.Insert(uri, contentValues);

            if (fileUri == null)
            {
                Log.Error("PDF", "Error al crear URI en MediaStore");
                return;
            }

            // As in the statement, the stream is disposed by the using block only after the
            // document has been closed into it.
            using (var outputStream = context.ContentResolver.OpenOutputStream(fileUri))
            {
                PdfWriter writer = new PdfWriter(outputStream);
                PdfDocument pdf = new PdfDocument(writer);
                Document document = new Document(pdf, iText.Kernel.Geom.PageSize.A4);
                Image img = new Image(ImageDataFactory.Create(logo));
                img.SetHeight(64);
                document.Add(new Paragraph("").Add(img));
                document.Add(
                    new Paragraph("CRONOGRAMA DE PAGOS")
                        .SetFontSize(24));
                document.Add(new Paragraph(" "));
                // The summary adds a fifth label/value row, Plazo (meses), after Financiamiento,
                // still one pair per four-column row.
                Table detail = new Table(4);
                detail.SetHorizontalAlignment(HorizontalAlignment.LEFT);

                var cell = new Cell(1, 2).Add(new Paragraph("Cliente"));
                cell.SetBorder(Border.NO_BORDER);
                detail.AddCell(cell);

                cell = new Cell(1, 2).Add(new Paragraph(": " + obj.Cliente.Nombres + " " + obj.Cliente.ApellidoPaterno + " " + obj.Cliente.ApellidoMaterno));
                cell.SetBorder(Border.NO_BORDER);
                detail.AddCell(cell);

                cell = new Cell(1, 2).Add(new Paragraph("Fondo"));
                cell.SetBorder(Border.NO_BORDER);
                detail.AddCell(cell);

                cell = new Cell(1, 2).Add(new Paragraph(": " + obj.Fondo.NombreFondo));
                cell.SetBorder(Border.NO_BORDER);
                detail.AddCell(cell);

                cell = new Cell(1, 2).Add(new Paragraph("Código"));
                cell.SetBorder(Border.NO_BORDER);
                detail.AddCell(cell);

                cell = new Cell(1, 2).Add(new Paragraph(": " + obj.CodigoFinanciamiento));
                cell.SetBorder(Border.NO_BORDER);
                detail.AddCell(cell);

                detail.AddCell(new Cell(1, 4).SetBorder(Border.NO_BORDER).Add(new Paragraph(" ")));

                cell = new Cell(1, 2).Add(new Paragraph("Financiamiento"));
                cell.SetBorder(Border.NO_BORDER);
                detail.AddCell(cell);
                cell = new Cell(1, 2).Add(new Paragraph(": " + obj.Simbolo + " " + decimal
                    .Round(obj.MontoFinanciamiento, 2).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture)));
                cell.SetBorder(Border.NO_BORDER);
                detail.AddCell(cell);

                cell = new Cell(1, 2).Add(new Paragraph("Plazo (meses)"));
                cell.SetBorder(Border.NO_BORDER);
                detail.AddCell(cell);
                cell = new Cell(1, 2).Add(new Paragraph(": " + obj.CuotasTotales.ToString()));
                cell.SetBorder(Border.NO_BORDER);
                detail.AddCell(cell);

                document.Add(detail);
                document.Add(new Paragraph(" "));

                // Six equal weights of 3 give each column 3/18, about 16.7% of the width. Each row
                // must therefore add six cells.
                Table table = new Table(UnitValue.CreatePercentArray(new float[]{3, 3, 3, 3, 3,3}));
                table.SetWidth(UnitValue.CreatePercentValue(100));

                // The header fill is DeviceGray 0.75, a light gray on a scale where 0 is black and
                // 1 is white. The text keeps the default color, and each header cell gets its own
                // gray color object.
                Cell headCell = new Cell().SetBackgroundColor(new DeviceGray(0.75f));
                Paragraph headParagraph = new Paragraph("N° CUOTA");
                headParagraph.SetTextAlignment(TextAlignment.CENTER);
                headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
                headCell.Add(headParagraph);
                table.AddCell(headCell);

                headCell = new Cell().SetBackgroundColor(new DeviceGray(0.75f));
                headParagraph = new Paragraph("FECHA PAGO");
                headParagraph.SetTextAlignment(TextAlignment.CENTER);
                headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
                headCell.Add(headParagraph);
                table.AddCell(headCell);

                headCell = new Cell().SetBackgroundColor(new DeviceGray(0.75f));
                headParagraph = new Paragraph("CAPITAL (S/)");
                headParagraph.SetTextAlignment(TextAlignment.CENTER);
                headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
                headCell.Add(headParagraph);
                table.AddCell(headCell);

                headCell = new Cell().SetBackgroundColor(new DeviceGray(0.75f));
                headParagraph = new Paragraph("INTERESES (S/)");
                headParagraph.SetTextAlignment(TextAlignment.CENTER);
                headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
                headCell.Add(headParagraph);
                table.AddCell(headCell);

                headCell = new Cell().SetBackgroundColor(new DeviceGray(0.75f));
                headParagraph = new Paragraph("CUOTA (S/)");
                headParagraph.SetTextAlignment(TextAlignment.CENTER);
                headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
                headCell.Add(headParagraph);
                table.AddCell(headCell);

                headCell = new Cell().SetBackgroundColor(new DeviceGray(0.75f));
                headParagraph = new Paragraph("SALDO (S/)");
                headParagraph.SetTextAlignment(TextAlignment.CENTER);
                headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
                headCell.Add(headParagraph);
                table.AddCell(headCell);

                // Each installment adds one row in header order: number, due date, capital,
                // interest, installment amount, remaining balance.
                foreach (Cronograma p in list)
                {
                    var dataCell = new Cell();
                    // Movimiento fills the N° CUOTA column.
                    dataCell.Add(new Paragraph(p.Movimiento.ToString()).SetFontSize(10).SetTextAlignment(TextAlignment.CENTER));
                    table.AddCell(dataCell);

                    dataCell = new Cell();
                    // The due date uses the same dd/MM/yyyy pattern as the statement, so its
                    // separator follows the current culture.
                    dataCell.Add(new Paragraph(p.FechaPago.ToString("dd/MM/yyyy")).SetFontSize(10).SetTextAlignment(TextAlignment.CENTER));
                    table.AddCell(dataCell);

                    dataCell = new Cell();
                    // Schedule amounts are centered, unlike the right-aligned statement amounts.
                    // Banker's rounding to two places and invariant formatting turn 1234.565 into
                    // 1,234.56.
                    dataCell.Add(new Paragraph(decimal.Round(p.Capital, 2).ToString("#,##0.00", System.Globalization.CultureInfo
                        .InvariantCulture)).SetFontSize(10).SetTextAlignment(TextAlignment.CENTER));
                    table.AddCell(dataCell);

                    dataCell = new Cell();
                    dataCell.Add(new Paragraph(decimal.Round(p.Interes, 2).ToString("#,##0.00", System.Globalization.CultureInfo
                        .InvariantCulture)).SetFontSize(10).SetTextAlignment(TextAlignment.CENTER));
                    table.AddCell(dataCell);

                    dataCell = new Cell();
                    dataCell.Add(new Paragraph(decimal.Round(p.Cuota, 2).ToString("#,##0.00", System.Globalization.CultureInfo
                        .InvariantCulture)).SetFontSize(10).SetTextAlignment(TextAlignment.CENTER));
                    table.AddCell(dataCell);

                    dataCell = new Cell();
                    // SaldoTotal fills the last column, the remaining balance after this
                    // installment.
                    dataCell.Add(new Paragraph(decimal.Round(p.SaldoTotal, 2).ToString("#,##0.00", System.Globalization.CultureInfo
                        .InvariantCulture)).SetFontSize(10).SetTextAlignment(TextAlignment.CENTER));
                    table.AddCell(dataCell);
                }
                // The table is added after its last row. Long schedules continue onto new A4 pages
                // without a repeated header.
                document.Add(table);

                // Closing inside the using block writes the PDF into the MediaStore stream before
                // the stream is disposed.
                document.Close();
            }
        }
        
        /// <summary>
        /// Path-based counterpart of CreatePdfCronogramaPagos2: it writes the same schedule
        /// straight into the public Downloads folder and needs no Context. Its preconditions match
        /// CreatePdfEstadoCuenta: non-null obj members and list, and recognizable logo bytes.
        /// </summary>
        public void CreatePdfCronogramaPagos(Financiamiento obj, ObservableCollection<Cronograma> list, byte[] logo)
        {
            var filename = "CronogramaDePago"+obj.CodigoFinanciamiento+".pdf";
            var sdcard = Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads).ToString();
            // Writes the Downloads path to standard output, with no trailing newline.
            Console.Write(sdcard);
            String path = System.IO.Path.Combine(sdcard, filename);
            // Stores the schedule's file name in the session before the file is created,
            // overwriting any earlier report's name.
            SesionHelper.SetObject("FileName", filename);
            FileInfo file = new FileInfo(path);
            // Creates the Downloads folder if it is missing, so opening the path below does not
            // fail on a missing directory.
            file.Directory.Create();
            // The writer targets the file path directly; the document built on it renders every
            // element added below.
            PdfWriter writer = new PdfWriter(path);
            PdfDocument pdf = new PdfDocument(writer);
            Document document = new Document(pdf, iText.Kernel.Geom.PageSize.A4);
            Image img = new Image(ImageDataFactory.Create(logo));
            img.SetHeight(64);
            document.Add(new Paragraph("").Add(img));
            document.Add(
                new Paragraph("CRONOGRAMA DE PAGOS")
                    .SetFontSize(24));
            document.Add(new Paragraph(" "));
            // Four columns with two-column spans again give one label/value pair per row, ending
            // with the Plazo (meses) row.
            Table detail = new Table(4);
            detail.SetHorizontalAlignment(HorizontalAlignment.LEFT);

            var cell = new Cell(1, 2).Add(new Paragraph("Cliente"));
            cell.SetBorder(Border.NO_BORDER);
            detail.AddCell(cell);

            cell = new Cell(1, 2).Add(new Paragraph(": " + obj.Cliente.Nombres + " " + obj.Cliente.ApellidoPaterno + " " + obj.Cliente.ApellidoMaterno));
            cell.SetBorder(Border.NO_BORDER);
            detail.AddCell(cell);

            cell = new Cell(1, 2).Add(new Paragraph("Fondo"));
            cell.SetBorder(Border.NO_BORDER);
            detail.AddCell(cell);

            cell = new Cell(1, 2).Add(new Paragraph(": " + obj.Fondo.NombreFondo));
            cell.SetBorder(Border.NO_BORDER);
            detail.AddCell(cell);

            cell = new Cell(1, 2).Add(new Paragraph("Código"));
            cell.SetBorder(Border.NO_BORDER);
            detail.AddCell(cell);

            cell = new Cell(1, 2).Add(new Paragraph(": " + obj.CodigoFinanciamiento));
            cell.SetBorder(Border.NO_BORDER);
            detail.AddCell(cell);

            detail.AddCell(new Cell(1, 4).SetBorder(Border.NO_BORDER).Add(new Paragraph(" ")));

            cell = new Cell(1, 2).Add(new Paragraph("Financiamiento"));
            cell.SetBorder(Border.NO_BORDER);
            detail.AddCell(cell);
            cell = new Cell(1, 2).Add(new Paragraph(": " + obj.Simbolo + " " + decimal
                .Round(obj.MontoFinanciamiento, 2).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture)));
            cell.SetBorder(Border.NO_BORDER);
            detail.AddCell(cell);

            cell = new Cell(1, 2).Add(new Paragraph("Plazo (meses)"));
            cell.SetBorder(Border.NO_BORDER);
            detail.AddCell(cell);
            cell = new Cell(1, 2).Add(new Paragraph(": " + obj.CuotasTotales.ToString()));
            cell.SetBorder(Border.NO_BORDER);
            detail.AddCell(cell);

            document.Add(detail);
            document.Add(new Paragraph(" "));

            // Six equal weights give each column about 16.7% of the width, so each row needs six
            // cells.
            Table table = new Table(UnitValue.CreatePercentArray(new float[]{3, 3, 3, 3, 3,3}));
            table.SetWidth(UnitValue.CreatePercentValue(100));

            // The light-gray header row is an ordinary first row and is not repeated on page
            // breaks.
            Cell headCell = new Cell().SetBackgroundColor(new DeviceGray(0.75f));
            Paragraph headParagraph = new Paragraph("N° CUOTA");
            headParagraph.SetTextAlignment(TextAlignment.CENTER);
            headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
            headCell.Add(headParagraph);
            table.AddCell(headCell);

            headCell = new Cell().SetBackgroundColor(new DeviceGray(0.75f));
            headParagraph = new Paragraph("FECHA PAGO");
            headParagraph.SetTextAlignment(TextAlignment.CENTER);
            headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
            headCell.Add(headParagraph);
            table.AddCell(headCell);

            headCell = new Cell().SetBackgroundColor(new DeviceGray(0.75f));
            headParagraph = new Paragraph("CAPITAL (S/)");
            headParagraph.SetTextAlignment(TextAlignment.CENTER);
            headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
            headCell.Add(headParagraph);
            table.AddCell(headCell);

            headCell = new Cell().SetBackgroundColor(new DeviceGray(0.75f));
            headParagraph = new Paragraph("INTERESES (S/)");
            headParagraph.SetTextAlignment(TextAlignment.CENTER);
            headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
            headCell.Add(headParagraph);
            table.AddCell(headCell);

            headCell = new Cell().SetBackgroundColor(new DeviceGray(0.75f));
            headParagraph = new Paragraph("CUOTA (S/)");
            headParagraph.SetTextAlignment(TextAlignment.CENTER);
            headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
            headCell.Add(headParagraph);
            table.AddCell(headCell);

            headCell = new Cell().SetBackgroundColor(new DeviceGray(0.75f));
            headParagraph = new Paragraph("SALDO (S/)");
            headParagraph.SetTextAlignment(TextAlignment.CENTER);
            headParagraph.SetVerticalAlignment(VerticalAlignment.MIDDLE);
            headCell.Add(headParagraph);
            table.AddCell(headCell);

            // One six-cell row per installment. An empty list leaves only the header row.
            foreach (Cronograma p in list)
            {
                var dataCell = new Cell();
                dataCell.Add(new Paragraph(p.Movimiento.ToString()).SetFontSize(10).SetTextAlignment(TextAlignment.CENTER));
                table.AddCell(dataCell);

                dataCell = new Cell();
                // The dd/MM/yyyy pattern pads day and month to two digits, and the separator comes
                // from the current culture.
                dataCell.Add(new Paragraph(p.FechaPago.ToString("dd/MM/yyyy")).SetFontSize(10).SetTextAlignment(TextAlignment.CENTER));
                table.AddCell(dataCell);

                dataCell = new Cell();
                dataCell.Add(new Paragraph(decimal.Round(p.Capital, 2).ToString("#,##0.00", System.Globalization.CultureInfo
                    .InvariantCulture)).SetFontSize(10).SetTextAlignment(TextAlignment.CENTER));
                table.AddCell(dataCell);

                dataCell = new Cell();
                dataCell.Add(new Paragraph(decimal.Round(p.Interes, 2).ToString("#,##0.00", System.Globalization.CultureInfo
                    .InvariantCulture)).SetFontSize(10).SetTextAlignment(TextAlignment.CENTER));
                table.AddCell(dataCell);

                dataCell = new Cell();
                dataCell.Add(new Paragraph(decimal.Round(p.Cuota, 2).ToString("#,##0.00", System.Globalization.CultureInfo
                    .InvariantCulture)).SetFontSize(10).SetTextAlignment(TextAlignment.CENTER));
                table.AddCell(dataCell);

                dataCell = new Cell();
                // The balance is rounded with banker's rounding to two places and printed with
                // invariant grouping, like the other money columns.
                dataCell.Add(new Paragraph(decimal.Round(p.SaldoTotal, 2).ToString("#,##0.00", System.Globalization.CultureInfo
                    .InvariantCulture)).SetFontSize(10).SetTextAlignment(TextAlignment.CENTER));
                table.AddCell(dataCell);
            }
            document.Add(table);

            // Close completes the PDF and releases the file at the Downloads path.
            document.Close();
        }
    }
}
