/*
 * Shows the privacy and data-protection policy during user registration: the constructor loads the
 * page's XAML, restyles the app's navigation bar to black text on white, builds a WebView from an
 * HTML string embedded in the code, and makes that WebView the page's only content, all in that
 * order, so the page depends on no network source to display the text. The page keeps no state
 * beyond the web view it builds, and it needs nothing from its caller.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalriMex.Views.Usuario.Registro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TerminosCondiciones : ContentPage
    {
        /// <summary>
        /// Does all the setup at construction time, so the policy is ready as soon as the page is
        /// pushed. The steps depend on Application.Current.MainPage already being a NavigationPage;
        /// if it is anything else, the casts below throw InvalidCastException and the page is never
        /// created.
        /// </summary>
        public TerminosCondiciones()
        {
            // Runs first so the XAML-defined parts of the page exist before the code below
            // replaces the page content. Because the class is compiled with
            // XamlCompilationOptions.Compile, the markup is processed at build time rather than
            // parsed at run time.
            InitializeComponent();

            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.White;
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.Black;
            
            // Builds the viewer in code instead of using markup, so the full policy text is kept
            // here. HtmlWebViewSource hands the string straight to the native web view. Inside the
            // verbatim string, doubled quotes stand for single quote characters in the HTML. No
            // BaseUrl is set, so how the relative image path resolves is left to the platform
            // renderer. The mailto links open in whatever the platform assigns to them.
            webView = new WebView
            {
                Source = new HtmlWebViewSource
                {
                    Html = @"<html lang=""ES"">
                            <body>
                                <div class=""container my-5 px-4"">
                                    <img src = ""LOGOTIPO_POPULAR.png"" alt=""Logo Andina Fondos"" style=""max-width: 200px; display: block; margin: auto; margin-bottom: 50px;"">
                                    <h1 class=""mt-4"">POLÍTICA DE PRIVACIDAD Y DE PROTECCIÓN DE DATOS PERSONALES</h1>
                                    <p>Andina S.A. - Sociedad Administradora de Fondos de Inversión identificado con RUC 20000000001 (en adelante, “Andina Fondos”), es el titular del banco de datos personales en el cual se recopilará todos los datos personales brindados en el formulario dispuesto en Andina APP.</p>
                                    <p>Este documento describe la Política de Privacidad que regula el tratamiento de los datos personales que los Usuarios registran en Andina App.</p>
                                    <p>Mediante la aceptación de esta política de privacidad y de protección de datos personales, usted autoriza de forma libre, inequívoca y expresa a Andina Fondos para tratar los datos personales que proporcione a través de Andina APP para los siguientes fines : el envío de publicidad mediante cualquier medio y soporte emitidos por Andina Fondos, para responder consultas acerca de productos y servicios, historial de hábitos y preferencias de consumo así como para fines estadísticos y para el cumplimiento de obligaciones ante una obligación contractual entre los fondos administrados por Andina Fondos y el USUARIO.Todos los campos son obligatorios.Si usted no completa los campos obligatorios no podrá culminar su inscripción en Andina APP.</p>
                                    <p>Los datos personales solicitados al Usuario de Andina APP, son datos básicos de contacto y son adecuados, pertinentes y no excesivos en relación con la finalidad para los que se recogen.</p>
                                    <p>Usted podrá ejercer los derechos reconocidos en la Ley 29733 frente a Andina Fondos enviando su solicitud y/o consultas a:</p>
                                    <ul>
                                        <li>Correo electrónico: <a href = ""mailto:mail@andina-fondos.example"" > mail@andina-fondos.example</a></li>
                                        <li>Dirección: Av. Ejemplo 123 Oficina 100 – Cercado de Lima, Lima</li>
                                    </ul>

                                    <h3 class=""mt-5"">Tus datos se mantendrán bajo estricta confidencialidad</h3>
                                    <p>Los datos personales facilitados por los usuarios serán tratados con total confidencialidad, garantizando el deber de guardarlos adoptando todas las medidas de seguridad necesarias.</p>
                                    <p>Toda tu información personal no podrá ser leída ni capturada por terceros mientras estés en Andina APP.</p>
        
                                    <h3 class=""mt-5"">Declaración de Seguridad</h3>
                                    <p>Andina Fondos no traspasará, bajo ninguna modalidad y a ninguna empresa que no pertenezca a la administradora de fondos, datos personales de los Usuarios registrados en Andina APP.La información recibida será manejada en forma absolutamente confidencial y conforme lo dispone la legislación vigente en el Perú.</p>
                                    <p>En cumplimiento de la normativa vigente, Andina APP ha adoptado las medidas técnicas de seguridad y confidencialidad apropiadas a la categoría de los datos personales, necesarias para mantener el nivel de seguridad requerido.</p>
        
                                    <h3 class=""mt-5"">Compromiso con la Seguridad</h3>
                                    <p>Andina Fondos hace esta declaración de seguridad y privacidad en orden a demostrar y comunicar su compromiso.</p>
                                    <p>Andina Fondos respeta la privacidad de sus usuarios, no compartiremos su información con terceros si usted no desea expresamente que lo hagamos.</p>
        
                                    <h3 class=""mt-5"">Información requerida del usuario</h3>
                                    <p>El formulario ""Regístrate"" de Andina APP solicita a los usuarios información personal como su nombre completo, dni, correo electrónico, contraseña y número de teléfono.Esta es usada para ingresar a Andina APP y visualizar sus movimientos, estado de cuenta y proyectar su deuda.En ninguna circunstancia, la información es compartida con empresas no relacionadas con Andina Fondos o con terceros.</p>
                                    <p>Los datos personales facilitados por los Usuarios de Andina APP se almacenarán en los bancos de datos que forman parte del sistema de información de Andina Fondos y serán tratados para poder llevar a cabo las finalidades expuestas anteriormente.</p>
        
                                    <h3 class=""mt-5"">CONSENTIMIENTO</h3>
                                    <p>Al aceptar esta Política de Privacidad, los Usuarios están de acuerdo con todos los aspectos expuestos en este documento y nos autorizan a tratar sus datos de carácter personal para las finalidades expuestas anteriormente.</p>
                                    <p>Para realizar cualquier tipo de consulta respecto a esta política puede dirigirse a la siguiente dirección de correo electrónico: <a href = ""mailto:mail@andina-fondos.example"" > mail@andina-fondos.example</a></p>
                                </div>
                            </body>
                       </html>"
                }
            };

            // Setting Content swaps out anything InitializeComponent placed on the page, because a
            // ContentPage holds exactly one child view. From here on the WebView fills the page
            // and handles its own scrolling of the long policy text. The navigation bar colors set
            // earlier apply to the shared navigation page rather than to this page alone, so they
            // stay in effect after the user moves on unless other code sets them again.
            this.Content = webView;
        }
    }
}
