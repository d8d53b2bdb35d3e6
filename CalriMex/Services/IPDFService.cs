/*
 * Contracts for generating account statement and payment schedule PDFs from a Financiamiento, its
 * rows and logo image bytes. IPDFService also has variants that take an Android Context, which
 * ties this file to the Android platform.
 */
using System.Collections.ObjectModel;
using CalriMex.Models;

namespace CalriMex.Services
{
    using global::Android.Content;

    public interface IPDFService
    {
        void CreatePdfEstadoCuenta(Financiamiento obj, ObservableCollection<EstadoCuenta> list, byte[] logo);

        void CreatePdfEstadoCuenta2(Context context, Financiamiento obj, ObservableCollection<EstadoCuenta> list, byte[] logo);

        void CreatePdfCronogramaPagos(Financiamiento obj, ObservableCollection<Cronograma> list, byte[] logo);

        void CreatePdfCronogramaPagos2(Context context, Financiamiento obj, ObservableCollection<Cronograma> list, byte[] logo);
    }

    /// <summary>
    /// Same statement and schedule operations without any Context parameter.
    /// </summary>
    public interface IPDFServiceIO
    {
        void CreatePdfEstadoCuenta(Financiamiento obj, ObservableCollection<EstadoCuenta> list, byte[] logo);

        void CreatePdfCronogramaPagos(Financiamiento obj, ObservableCollection<Cronograma> list, byte[] logo);
    }
}
