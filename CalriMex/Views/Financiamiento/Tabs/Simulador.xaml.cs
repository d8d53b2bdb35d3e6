/*
 * Builds in code a page where the user picks a date and sees the debt of a financing as of that
 * day, with every figure bound by path to a SimuladorViewModel. The button reveals and focuses a
 * hidden DatePicker. Picking a new date, or closing the dialog on today's date, shows a loading
 * popup, awaits vm.CambiarFechaMaxima with that date, then removes the popup. When the page is
 * built and each time it appears, the picker is set to the financing's closing date, except for
 * the excluded placeholder dates.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using CalriMex.ViewModels;

namespace CalriMex.Views.Financiamiento.Tabs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Simulador : ContentPage
    {
        private readonly SimuladorViewModel vm;
        private Label LblStart;
        private Label LblSecond;
        private Label LblData;
        private DatePicker FechaSimular;
        private Label FechaSeleccionada;

        public Simulador()
        {
            // vm has to be assigned here, before the checks below read vm.Financiamiento.
            BindingContext = vm = new SimuladorViewModel();
            // InitializeComponent creates FechaSimular and FechaSeleccionada, so the lines after
            // this one must run after it.
            InitializeComponent();

            // The "d" format follows the current culture, so 30 Dec 1899 is listed in both
            // day-first and month-first forms; any of these dates leaves the picker on its default
            // date.
            if (vm.Financiamiento.FechaCierre.ToString("d") != "1/1/0001" && vm.Financiamiento.FechaCierre.ToString("d") != "1/1/1991" && vm.Financiamiento.FechaCierre.ToString("d") != "30/12/1899" 
               &&  vm.Financiamiento.FechaCierre.ToString("d") != "12/30/1899") 
            {
                FechaSimular.Date = vm.Financiamiento.FechaCierre;
            }

            // The date is set before the limits are applied, so a closing date outside the range
            // is assigned first and the limits come after.
            FechaSimular.MaximumDate = vm.FechaMaxima;
            FechaSimular.MinimumDate = vm.FechaMinima;
            FechaSeleccionada.Text = vm.TextoFecha;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Setting Date to a different value raises DateSelected, so returning to the page with
            // a closing date that differs from the current pick replaces that pick and runs the
            // recalculation again.
            if (vm.Financiamiento.FechaCierre.ToString("d") != "1/1/0001" &&
                vm.Financiamiento.FechaCierre.ToString("d") != "1/1/1991" &&
                vm.Financiamiento.FechaCierre.ToString("d") != "30/12/1899" &&
                vm.Financiamiento.FechaCierre.ToString("d") != "12/30/1899")
            {
                FechaSimular.Date = vm.Financiamiento.FechaCierre;
            }
        }

        private void InitializeComponent()
        {
            string Fuente = (OnPlatform<string>)Application.Current.Resources["FontNimbus"];
            Color AzulOscuro = Color.FromHex("#003660");
            Color GrisClaro = Color.FromHex("#EAEBED");

            var LblActualizacion = new Label
            {
                Margin = new Thickness(0, -10, 0, 0),
                FontFamily = Fuente,
                FontSize = 10,
                HorizontalTextAlignment = TextAlignment.Start,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Informacion actualizada hasta el ", TextColor = Color.Red },
                        ConColor(SpanEnlazado("Financiamiento.FechaCierre", "{0:dd/MM/yyyy}"), Color.Red)
                    }
                }
            };

            LblStart = new Label
            {
                Margin = new Thickness(0),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Fuente,
                FontSize = 35,
                HorizontalTextAlignment = TextAlignment.Start,
                Text = "Proyecta tu"
            };

            LblSecond = new Label
            {
                Margin = new Thickness(0, -18, 0, 0),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Fuente,
                FontSize = 35,
                HorizontalTextAlignment = TextAlignment.Start,
                Text = "liquidación"
            };

            LblData = new Label
            {
                Margin = new Thickness(0, 5, 0, 5),
                FontFamily = Fuente,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Start,
                Text = "Introduce una fecha para calcular el total de la deuda a ese día."
            };

            var Encabezado = new StackLayout
            {
                Margin = new Thickness(10, 0, 10, 0),
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                Children = { LblActualizacion, LblStart, LblSecond, LblData }
            };

            var BtnSeleccionarFecha = new Button
            {
                Margin = new Thickness(10, 10, 10, 0),
                BackgroundColor = AzulOscuro,
                CornerRadius = 20,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "Seleccionar fecha",
                TextColor = Color.White
            };
            BtnSeleccionarFecha.Clicked += Button_Clicked;

            FechaSimular = new DatePicker { IsVisible = false };
            FechaSimular.DateSelected += Date_DateSelected;
            FechaSimular.SetBinding(DatePicker.MaximumDateProperty, "FechaMaxima");
            FechaSimular.SetBinding(DatePicker.MinimumDateProperty, "FechaMinima");
            FechaSimular.Unfocused += Date_Unfocused;

            FechaSeleccionada = new Label
            {
                Margin = new Thickness(0, 10, 0, 0),
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.Black
            };
            FechaSeleccionada.SetBinding(Label.TextProperty, new Binding("TextoFecha", stringFormat: "Fecha seleccionada: {0:F0}"));

            var GridCondiciones = new Grid
            {
                BackgroundColor = Color.Transparent,
                RowDefinitions =
                {
                    new RowDefinition { Height = 22 },
                    new RowDefinition { Height = 22 },
                    new RowDefinition { Height = 22 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            GridCondiciones.Children.Add(new Label { FontSize = 12, Text = "Monto desembolsado" }, 0, 0);
            GridCondiciones.Children.Add(new Label
            {
                FontSize = 12,
                HorizontalOptions = LayoutOptions.End,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        SpanEnlazado("Financiamiento.Simbolo"),
                        new Span { Text = " " },
                        SpanEnlazado("Financiamiento.MontoFinanciamientoStr")
                    }
                }
            }, 1, 0);
            GridCondiciones.Children.Add(new Label { FontSize = 12, Text = "Tasa de interés compensatorio anual" }, 0, 1);
            GridCondiciones.Children.Add(new Label
            {
                FontSize = 12,
                HorizontalOptions = LayoutOptions.End,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        SpanEnlazado("InteresCompensado"),
                        new Span { Text = "%" }
                    }
                }
            }, 1, 1);
            GridCondiciones.Children.Add(new Label { FontSize = 12, Text = "Tasa de interés moratorio anual" }, 0, 2);
            GridCondiciones.Children.Add(new Label
            {
                FontSize = 12,
                HorizontalOptions = LayoutOptions.End,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        SpanEnlazado("InteresMoratorio"),
                        new Span { Text = "%" }
                    }
                }
            }, 1, 2);

            var MarcoCondiciones = new Frame
            {
                Margin = new Thickness(10, 5, 10, 0),
                Padding = new Thickness(12),
                BackgroundColor = GrisClaro,
                CornerRadius = 20,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Content = GridCondiciones
            };

            var GridDeuda = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 22 },
                    new RowDefinition { Height = 22 },
                    new RowDefinition { Height = 22 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            GridDeuda.Children.Add(new Label { FontSize = 16, Text = "Saldo capital", TextColor = Color.Black }, 0, 0);
            GridDeuda.Children.Add(new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.End,
                TextColor = Color.Black,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        SpanEnlazado("Financiamiento.Simbolo"),
                        new Span { Text = " " },
                        SpanEnlazado("SaldoCapital")
                    }
                }
            }, 1, 0);
            GridDeuda.Children.Add(new Label { FontSize = 16, Text = "Intereses corridos", TextColor = Color.Black }, 0, 1);
            GridDeuda.Children.Add(new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.End,
                TextColor = Color.Black,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        SpanEnlazado("Financiamiento.Simbolo"),
                        new Span { Text = " " },
                        SpanEnlazado("Intereses")
                    }
                }
            }, 1, 1);
            GridDeuda.Children.Add(new Label { FontSize = 16, Text = "Total de la deuda", TextColor = Color.Black }, 0, 2);
            GridDeuda.Children.Add(new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.End,
                TextColor = Color.Black,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        SpanEnlazado("Financiamiento.Simbolo"),
                        new Span { Text = " " },
                        SpanEnlazado("TotalDeuda")
                    }
                }
            }, 1, 2);

            var MarcoDeuda = new Frame
            {
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(12),
                BackgroundColor = Color.LightBlue,
                CornerRadius = 15,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Content = GridDeuda
            };

            var SpanCuotas = SpanEnlazado("Cuotas");
            SpanCuotas.FontAttributes = FontAttributes.Bold;
            SpanCuotas.FontSize = 8;

            var LblMensaje = new Label
            {
                Margin = new Thickness(20, -2, 13, 0),
                FontSize = 8,
                HorizontalOptions = LayoutOptions.Center,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "*Este valor es referencial, usted cuenta con más de " },
                        SpanCuotas,
                        new Span { FontAttributes = FontAttributes.Bold, FontSize = 8, Text = " cuotas atrasadas, " },
                        new Span { Text = "por favor comuniquese con su asesor financiero." }
                    }
                }
            };
            LblMensaje.SetBinding(VisualElement.IsVisibleProperty, "VerMensaje");

            var LblMontoCapital = new Label
            {
                Margin = new Thickness(0, 10, 0, 0),
                FontAttributes = FontAttributes.Bold,
                FontSize = 18,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Monto capital",
                TextColor = Color.Black
            };

            var Leyenda = new StackLayout
            {
                Margin = new Thickness(10, 0, 10, 0),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Image
                    {
                        HeightRequest = 8,
                        HorizontalOptions = LayoutOptions.Center,
                        Source = "celeste_20x20.png",
                        WidthRequest = 8
                    },
                    new Label
                    {
                        Margin = new Thickness(0, 0, 80, 0),
                        FontSize = 8,
                        HorizontalOptions = LayoutOptions.Start,
                        Text = "Pagado"
                    },
                    new Image
                    {
                        Margin = new Thickness(80, 0, 0, 0),
                        HeightRequest = 8,
                        HorizontalOptions = LayoutOptions.End,
                        Source = "azul_20x20.png",
                        WidthRequest = 8
                    },
                    new Label
                    {
                        FontSize = 8,
                        HorizontalOptions = LayoutOptions.End,
                        Text = "Por Pagar"
                    }
                }
            };

            var BarraPagado = new ProgressBar
            {
                BackgroundColor = AzulOscuro,
                HeightRequest = 45,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ProgressColor = Color.SkyBlue,
                ScaleY = 13
            };
            BarraPagado.SetBinding(ProgressBar.ProgressProperty, "Financiamiento.PorcentajePagado");

            var MarcoBarra = new Xamarin.Forms.PancakeView.PancakeView
            {
                Margin = new Thickness(10, 0, 10, 0),
                CornerRadius = new CornerRadius(10),
                HeightRequest = 45,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = BarraPagado
            };

            var LblPagado = new Label
            {
                FontSize = 16,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        ConColor(SpanEnlazado("Financiamiento.Simbolo"), Color.Black),
                        new Span { Text = " " },
                        ConColor(SpanEnlazado("Financiamiento.TotalPagadoStr"), Color.Black),
                        new Span { Text = " de ", TextColor = Color.Black },
                        ConColor(SpanEnlazado("Financiamiento.Simbolo"), Color.Black),
                        new Span { Text = " " },
                        ConColor(SpanEnlazado("Financiamiento.MontoFinanciamientoStr"), Color.Black),
                        new Span { Text = " pagados", TextColor = Color.Black }
                    }
                }
            };
            LblPagado.SetBinding(VisualElement.IsVisibleProperty, "VerInfo");
            Grid.SetRow(LblPagado, 0);

            var LblProximoPago = new Label
            {
                FontSize = 10,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        ConColorProximoPago(new Span { Text = "Paga " }),
                        ConColorProximoPago(SpanEnlazado("Financiamiento.Simbolo")),
                        new Span { Text = " " },
                        ConColorProximoPago(SpanEnlazado("Financiamiento.TotalMoraDeudaAtrasada")),
                        ConColorProximoPago(new Span { Text = " hasta " }),
                        ConColorProximoPago(SpanEnlazado("Financiamiento.FechaVencimiento", "{0:MMMM dd}"))
                    }
                }
            };
            LblProximoPago.SetBinding(VisualElement.IsVisibleProperty, "VerInfo");
            Grid.SetRow(LblProximoPago, 1);

            var GridPagos = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 22 },
                    new RowDefinition { Height = 22 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Children = { LblPagado, LblProximoPago }
            };

            var MarcoPagos = new Frame
            {
                Margin = new Thickness(10, 0, 10, 15),
                Padding = new Thickness(12),
                BackgroundColor = GrisClaro,
                CornerRadius = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Content = GridPagos
            };

            var Contenedor = new StackLayout
            {
                Children =
                {
                    Encabezado,
                    BtnSeleccionarFecha,
                    FechaSimular,
                    FechaSeleccionada,
                    MarcoCondiciones,
                    MarcoDeuda,
                    LblMensaje,
                    LblMontoCapital,
                    Leyenda,
                    MarcoBarra,
                    MarcoPagos
                }
            };

            Content = new ScrollView { Content = Contenedor };
        }

        /// <summary>
        /// Formato is null unless given, so the bound value is shown with its default ToString.
        /// </summary>
        private static Span SpanEnlazado(string Ruta, string Formato = null)
        {
            // The path is resolved against the binding context the span inherits from its label,
            // so a dotted path such as "Financiamiento.Simbolo" reads a property of the nested
            // object.
            var Elemento = new Span();
            Elemento.SetBinding(Span.TextProperty, new Binding(Ruta, stringFormat: Formato));
            return Elemento;
        }

        private static Span ConColor(Span Elemento, Color Tono)
        {
            // The same span is returned, so the call can wrap an element inside a Spans
            // initializer.
            Elemento.TextColor = Tono;
            return Elemento;
        }

        private static Span ConColorProximoPago(Span Elemento)
        {
            // Colour comes from the binding, so it follows Financiamiento.ColorProximoPago.
            Elemento.SetBinding(Span.TextColorProperty, "Financiamiento.ColorProximoPago");
            return Elemento;
        }

        public void Button_Clicked(object sender, EventArgs args)
        {
            // The format is set again on each open, so the picker always shows day/month/year.
            FechaSimular.Format = "dd/MM/yyyy";
            FechaSimular.IsVisible = true;
            // The picker is kept hidden; Focus opens its native dialog, and Date_Unfocused hides
            // it again when the dialog closes.
            FechaSimular.Focus();
        }

        public async void Date_DateSelected(object sender, DateChangedEventArgs e)
        {
            FechaSimular.Format = "dd/MM/yyyy";
            // With "F", the label shows the full date and long time, with Spanish day and month
            // names.
            CultureInfo Culture = new CultureInfo("es-ES");
            // Setting Text directly replaces the TextoFecha binding on this label, so after the
            // first pick the label shows the culture's full date pattern rather than the bound
            // value.
            FechaSeleccionada.Text = e.NewDate.ToString("F", Culture);

            // The overlay is pushed before the recalculation and popped only after it completes.
            await PopupNavigation.Instance.PushAsync(new LoadingPopUp());

            // If this call throws, PopAsync is not reached.
            await vm.CambiarFechaMaxima(e.NewDate);

            await PopupNavigation.Instance.PopAsync();
        }

        public async void Date_Unfocused(object sender, FocusEventArgs e)
        {
            // e.VisualElement is the picker itself, so this hides it and leaves only the button
            // visible.
            e.VisualElement.IsVisible = false;

            // DateSelected fires only when the date changes, so confirming an unchanged date
            // raises nothing. Comparing short date strings ignores the time part and only reacts
            // when today is kept.
            if (FechaSimular.Date.ToShortDateString().Equals(DateTime.Today.ToShortDateString()))
            {
                await PopupNavigation.Instance.PushAsync(new LoadingPopUp());

                await vm.CambiarFechaMaxima(FechaSimular.Date);

                await PopupNavigation.Instance.PopAsync();
            }
        }
    }
}
