// Stand-in for CalriMex's REST back end (the real one can't be had here).
// This file: the in-memory store. It loads datos.json once, turns its relative dates into dates
// counted from the day the server starts, keeps what the app writes (users, devices, passwords,
// failed attempts, audit entries) while it runs, and computes what a financing shows from its
// schedule rows at request time, so every screen agrees with the schedule.
using System.Security.Cryptography;
using System.Text.Json;

namespace CalriMex.Server
{
    public class Almacen
    {
        public const string Simbolo = "S/";
        public const string Moneda = "PEN";
        public const string TipoCargo = "0001";
        public const string TipoAbono = "0002";

        // Todo acceso a los datos pasa por este candado.
        public readonly object Candado = new object();
        public DatosArchivo Datos { get; private set; }
        public List<Auditoria> Auditorias { get; } = new List<Auditoria>();

        public static Almacen Cargar(string ruta)
        {
            var datos = JsonSerializer.Deserialize<DatosArchivo>(File.ReadAllText(ruta));
            var inicio = Hoy;

            foreach (var u in datos.Usuarios)
            {
                u.FechaAfiliacion = inicio.AddMonths(u.MesAfiliacion);
            }

            foreach (var f in datos.Financiamientos)
            {
                f.FechaDesembolso = inicio.AddMonths(f.MesDesembolso).AddDays(f.DiasDesfase);
                var saldo = f.MontoFinanciamiento;
                var numero = 1;
                foreach (var c in f.Cuotas.OrderBy(c => c.Mes))
                {
                    c.Numero = numero++;
                    c.FechaPago = inicio.AddMonths(c.Mes).AddDays(f.DiasDesfase);
                    saldo -= c.Capital;
                    c.SaldoTotal = saldo;
                }
                f.Cuotas = f.Cuotas.OrderBy(c => c.Numero).ToList();
            }

            return new Almacen { Datos = datos };
        }

        // Fechas sin zona (Unspecified): se escriben sin desfase y el app las lee tal cual.
        public static DateTime Hoy => DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Unspecified);

        public static string NuevoCodigo() => RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");

        public UsuarioDatos UsuarioPorEmail(string email) =>
            Datos.Usuarios.FirstOrDefault(u => string.Equals(u.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

        public Cliente ClientePorCodigo(int codigo) => Datos.Clientes.FirstOrDefault(c => c.CodigoCliente == codigo);

        public FinanciamientoDatos FinanciamientoPorCodigo(string codigo) =>
            Datos.Financiamientos.FirstOrDefault(f => string.Equals(f.CodigoFinanciamiento, codigo?.Trim(), StringComparison.OrdinalIgnoreCase));

        public Usuario AUsuario(UsuarioDatos u, string dispositivo)
        {
            var c = ClientePorCodigo(u.CodigoCliente);
            return new Usuario
            {
                IdUsuario = u.IdUsuario,
                V_CODIGO_CLIENTE = u.CodigoCliente,
                Email = u.Email,
                Perfil = 1,
                Estado = u.Estado,
                Nombres = c?.Nombres,
                ApellidoPaterno = c?.ApellidoPaterno,
                ApellidoMaterno = c?.ApellidoMaterno,
                TipoDocumento = c?.TipoDocumento,
                NroDocumento = c?.NDocumento,
                Dispositivo = dispositivo,
                FechaAfiliacion = u.FechaAfiliacion,
                FechaAFiliacionString = u.FechaAfiliacion.ToString("dd/MM/yyyy"),
                Bloqueado = u.Bloqueado,
                IntentosFallidos = u.IntentosFallidos,
                Telefono = u.Telefono,
            };
        }

        // Cuotas vencidas sin pagar (fecha de pago antes de hoy).
        public static List<CuotaDatos> Atrasadas(FinanciamientoDatos f) =>
            f.Cuotas.Where(c => !c.Pagada && c.FechaPago < Hoy).ToList();

        // Cuotas aún por vencer (de hoy en adelante).
        public static List<CuotaDatos> PorVencer(FinanciamientoDatos f) =>
            f.Cuotas.Where(c => !c.Pagada && c.FechaPago >= Hoy).ToList();

        public Financiamiento Resumen(FinanciamientoDatos f)
        {
            var hoy = Hoy;
            var pagadas = f.Cuotas.Where(c => c.Pagada).ToList();
            var atrasadas = Atrasadas(f);
            var proxima = PorVencer(f).FirstOrDefault();
            var anteriores = f.Cuotas.Where(c => c.FechaPago < hoy).ToList();

            // Mora: interés moratorio de cada cuota vencida por los días de atraso (año de 360 días).
            var mora = atrasadas.Sum(c => Math.Round(
                c.Cuota * (decimal)(Math.Pow(1 + (double)f.TasaMora, (hoy - c.FechaPago).TotalDays / 360.0) - 1), 2));
            var saldoCapital = f.Cuotas.Where(c => !c.Pagada).Sum(c => c.Capital);
            var limite = Datos.Parametros.CuotasAtradas;

            return new Financiamiento
            {
                CodigoFinanciamiento = f.CodigoFinanciamiento,
                V_CODIGO_FONDO = f.CodigoFondo,
                Fondo = Datos.Fondos.FirstOrDefault(x => x.CodigoFondo == f.CodigoFondo),
                V_CODIGO_CLIENTE = f.CodigoCliente,
                Cliente = ClientePorCodigo(f.CodigoCliente),
                V_CODIGO_ASESOR = f.CodigoAsesor,
                Asesor = Datos.Asesores.FirstOrDefault(x => x.CodigoAsesor == f.CodigoAsesor),
                MontoFinanciamiento = f.MontoFinanciamiento,
                CuotasTotales = f.Cuotas.Count,
                CuotasPagadas = pagadas.Count,
                CuotasAtrasadas = atrasadas.Count,
                PosicionDeuda = atrasadas.Count == 0 ? "Al día" : atrasadas.Count <= limite ? "Con atraso" : "Vencida",
                SaldoCapital = saldoCapital,
                TotalPagado = pagadas.Sum(c => c.Cuota),
                ProximoPago = proxima?.Cuota ?? 0,
                FechaVencimiento = proxima?.FechaPago,
                FechaAnterior = anteriores.Count > 0 ? anteriores.Max(c => c.FechaPago) : f.FechaDesembolso,
                DeudaAtrasada = atrasadas.Sum(c => c.Cuota),
                Mora = mora,
                DeudaMora = mora,
                TotalDedua = saldoCapital + atrasadas.Sum(c => c.Interes) + mora,
                TasaInteres = f.TasaInteres,
                TasaMora = f.TasaMora,
                FlagCalc8515 = f.FlagCalc8515,
                DobleCuota = f.DobleCuota,
                FechaGene = f.FechaDesembolso,
                FechaCierre = hoy.AddDays(-1),
                Simbolo = Simbolo,
                Cmoneda = Moneda,
            };
        }

        public static Cronograma AFila(FinanciamientoDatos f, CuotaDatos c) => new Cronograma
        {
            IdCronograma = c.Numero,
            V_CODIGO_FINANCIAMIENTO = f.CodigoFinanciamiento,
            CodigoFondo = f.CodigoFondo,
            Movimiento = c.Numero,
            NroCuota = c.Numero.ToString(),
            FechaPago = c.FechaPago,
            Capital = c.Capital,
            Interes = c.Interes,
            Cuota = c.Cuota,
            SaldoTotal = c.SaldoTotal,
            Simbolo = Simbolo,
        };

        // Movimientos: el desembolso (cargo) y un abono por cada cuota pagada, en orden de fecha.
        public static List<EstadoCuenta> Movimientos(FinanciamientoDatos f)
        {
            var cierre = Hoy.AddDays(-1);
            var lista = new List<EstadoCuenta>();
            EstadoCuenta Nuevo(DateTime fecha, int? cuota, string descripcion, string tipo, decimal monto, decimal saldo) => new EstadoCuenta
            {
                IdEstadoCuenta = lista.Count + 1,
                Movimiento = lista.Count + 1,
                V_CODIGO_FINANCIAMIENTO = f.CodigoFinanciamiento,
                CodigoFondo = f.CodigoFondo,
                NroCuota = cuota,
                FechaOperacion = fecha,
                Descripcion = descripcion,
                TipoMovimiento = tipo,
                MontoAbono = tipo == TipoAbono ? monto : 0,
                MontoCargo = tipo == TipoCargo ? -monto : 0,
                MontoSaldo = saldo,
                Simbolo = Simbolo,
                Cmoneda = Moneda,
                FechaCierre = cierre,
            };

            var saldo = f.MontoFinanciamiento;
            lista.Add(Nuevo(f.FechaDesembolso, null, "Desembolso del financiamiento", TipoCargo, f.MontoFinanciamiento, saldo));
            foreach (var c in f.Cuotas.Where(c => c.Pagada))
            {
                saldo -= c.Capital;
                lista.Add(Nuevo(c.FechaPago, c.Numero, "Pago de la cuota " + c.Numero, TipoAbono, c.Cuota, saldo));
            }
            return lista;
        }
    }
}
