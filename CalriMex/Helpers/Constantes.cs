/*
 * Holds the app-wide constant values: numeric user status codes, fund codes with their embedded
 * logo resource names, image and color names for status icons, column titles used in generated
 * PDFs, and the regular expressions that check email and password input. Other code compares
 * against these values: EstadoCuenta and Financiamiento pick icons and colors from them, and
 * validation code reads the two Regex fields. Changing a value here changes every comparison that
 * uses it.
 */
using System.Text.RegularExpressions;

namespace CalriMex.Helpers
{
	public class Constantes
	{
		public const string HttpContentType = "application/json";
		public const string PrefijoFinanciamiento = "JALLETOR";

		/// <summary>
		/// Status codes 1 to 5 describe a user's login state. Each value is distinct, so a code
		/// maps to exactly one state.
		/// </summary>
		public const int UsuarioActivo = 1;
		public const int UsuarioInactivo = 2;
		public const int UsuarioDispositivoNoEncontrado = 3;
		public const int UsuarioNoEcontrado = 4;
		public const int UsuarioBloqueado = 5;

		//KEYS//
		public const string LlaveEncriptacion = "YOUR_ENCRYPTION_KEY";

		//XMIN//
		public const int SegundosXMinutos = 60;

		public const string SumaSigno = "sumaSigno.png";
		public const string RestaSigno = "restaSigno.png";
		public const string Positivo = "positivo.png";
		public const string PositivoNeg = "positivoNeg.png";
		public const string Medio = "medio.png";
		public const string MedioNeg = "medioNeg.png";
		public const string Negativo = "negativo.png";
		public const string NegativoNeg = "negativoNeg.png";
		public const string Black = "Black";
		public const string Red = "Red";
		public const string Green = "Green";
		public const string White = "White";
		public const string ColorAzulHex = "#003660";
		public const string ColorGrisHex = "#EAEBED";
		public const string CirculoAzul = "circulo_azul_para_fondos.png";
		public const string CirculoBlanco = "circulo_blanco.png";

		/// <summary>
		/// Fund codes are four-digit strings rather than numbers, so they compare as text and keep
		/// their leading zeros.
		/// </summary>
		public const string FondoCapital = "0001";
		public const string FondoMype = "0003";
		public const string FondoPopular = "0002";
		public const string FondoPerezHidalgo = "0004";

		/// <summary>
		/// Ruta de folder de logos
		/// </summary>
		public const string RutaLogos = "CalriMex.Logos.";
		/// <summary>
		/// Logo del fondo capital
		/// </summary>
		public const string LogoFondoCapital = "LOGO_FONDO_CAPITAL_EMPRENDEDOR1.png";
		/// <summary>
		/// Logo del fondo mype
		/// </summary>
		public const string LogoFondoMype = "LOGO_FONDO_MYPE_JALLETOR_ICON.png";
		/// <summary>
		/// Logo del fondo popular
		/// </summary>
		public const string LogoFondoPopular = "LOGO_FONDO_POPULAR_RENTA_MIXTA3.png";
		/// <summary>
		/// Logo del cuarto fondo
		/// </summary>
		public const string LogoFondoPerezHidalgo = "LOGO_FONDO_RIVAS_MONTES.png";

		/// <summary>
		/// Tipo de movimiento abono
		/// </summary>
		public const string TipoMovimientoAbono = "0002";
		public const int Cien = 100;
		public const int Quince = 15;

		public const string Abono = "Abono";
		public const string Cargo = "Cargo";
		public const int Cero = 0;
		public const string Cliente = "Cliente";
		public const string Fondo = "Fondo";
		public const string Finananciamiento = "Financiamiento";
		public const string Codigo = "Código";

		//Titulos extraidos en los pdf//
		public const string EstadoCuenta = "ESTADO DE CUENTA";
		public const string Fecha = "FECHA";
		public const string NCuota = "N° CUOTA";
		public const string Descripcion = "DESCRIPCIÓN";
		public const string Monto = "MONTO (S/)";
		public const string SAldo = "SALDO (S/)";
		public const string CronogramaPagos = "CRONOGRAMA DE PAGOS";
		public const string Plazo = "Plazo (meses)";
		public const string FechaPago = "FECHA PAGO";
		public const string Capital = "CAPITAL (S/)";
		public const string Intereses = "INTERESES (S/)";
		public const string Cuota = "CUOTA (S/)";

		public static Regex EmailFormat = new Regex("^([\\w\\-\\.-]+)@([\\w\\-]+)((\\.(\\w){2,})+)$");

		// 8 caracteres, mayuscula, minuscula, digito
		public static Regex PasswordFormat = new Regex("^(?=.*[a-z])(?=.*[A-Z])(?=.*\\d).{8,15}$");

		public static readonly decimal ValorInteresMoratorio = 0.15m;
	}
}
