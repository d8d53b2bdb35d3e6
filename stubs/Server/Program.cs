// Stand-in for CalriMex's REST back end (the real one can't be had here).
// An ASP.NET Core app serving the paths of the app's Helpers/Urls.cs (/dalvobex/...) with the
// status codes the view models branch on, over the data of datos.json kept in memory.
// Codes "sent by email" and audit entries are printed on the console, one line each.
// Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
using System.Text.Encodings.Web;
using System.Text.Unicode;
using CalriMex.Server;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o =>
{
    // Nombres tal cual (PascalCase), como los modelos del app; acentos sin escapar.
    o.SerializerOptions.PropertyNamingPolicy = null;
    o.SerializerOptions.Encoder = JavaScriptEncoder.Create(UnicodeRanges.All);
});
var almacen = Almacen.Cargar(Path.Combine(AppContext.BaseDirectory, "datos.json"));
var app = builder.Build();

const string TextoPlano = "text/plain; charset=utf-8";
const string CorreoDesconocido = "El correo que ingreso no pertenece a ningun usuario";
IResult Texto(string texto, int estado) => Results.Text(texto, TextoPlano, null, estado);

var usuario = app.MapGroup("/dalvobex/usuario");
var finan = app.MapGroup("/dalvobex/finaciamiento");

app.MapGet("/dalvobex/parametros/cargarparametros", () =>
{
    lock (almacen.Candado)
    {
        return Results.Json(almacen.Datos.Parametros);
    }
});

usuario.MapPost("/logincliente", (Login login) =>
{
    lock (almacen.Candado)
    {
        var u = almacen.UsuarioPorEmail(login.Email);
        if (u == null)
        {
            return Texto("Su email o contraseña son incorrectos.", 401);
        }
        if (u.Bloqueado)
        {
            return Texto("Su usuario se encuentra bloqueado.", 409);
        }
        if (u.Clave != login.Clave)
        {
            // Cada clave errada cuenta; al llegar al límite de los datos el usuario queda bloqueado.
            u.IntentosFallidos++;
            if (u.IntentosFallidos >= almacen.Datos.IntentosFallidosMaximos)
            {
                u.Bloqueado = true;
                Console.WriteLine($"Usuario bloqueado: {u.Email} tras {u.IntentosFallidos} intentos fallidos");
            }
            return Texto("Su email o contraseña son incorrectos.", 401);
        }
        u.IntentosFallidos = 0;
        if (!u.Estado)
        {
            return Results.Json(almacen.AUsuario(u, login.Dispositivo));
        }
        if (string.IsNullOrEmpty(login.Dispositivo) || !u.Dispositivos.Contains(login.Dispositivo))
        {
            var codigo = Almacen.NuevoCodigo();
            Console.WriteLine($"Código {codigo} enviado a {u.Email}");
            var validar = new ValidarDispositivo { CodigoValidacion = codigo, IdCliente = u.CodigoCliente, IdUsuario = u.IdUsuario };
            return Results.Json(validar, statusCode: 404);
        }
        return Results.Json(almacen.AUsuario(u, login.Dispositivo));
    }
});

app.MapPost("/dalvobex/cliente/validarcliente", (ValidarCliente v) =>
{
    lock (almacen.Candado)
    {
        var cliente = almacen.Datos.Clientes.FirstOrDefault(c => c.TipoDocumento == v.TipoDoc && c.NDocumento == v.NroDoc?.Trim());
        if (cliente == null)
        {
            return Texto("Usted no se encuentra registrado como cliente.", 404);
        }
        var financiamiento = almacen.FinanciamientoPorCodigo(v.CodFinanciamiento);
        if (financiamiento == null || financiamiento.CodigoCliente != cliente.CodigoCliente)
        {
            return Texto("Su codigo de financiamiento es invalido", 401);
        }
        if (almacen.Datos.Usuarios.Any(u => u.CodigoCliente == cliente.CodigoCliente))
        {
            return Texto("Usted ya se encuentra registrado, ingrese con su email y contraseña.", 409);
        }
        return Results.Json(cliente);
    }
});

usuario.MapPost("/registrarusuario", (Usuario nuevo) =>
{
    lock (almacen.Candado)
    {
        if (string.IsNullOrWhiteSpace(nuevo.Email) || string.IsNullOrEmpty(nuevo.Clave))
        {
            return Texto("Faltan el email o la clave.", 400);
        }
        var cliente = almacen.ClientePorCodigo(nuevo.V_CODIGO_CLIENTE);
        if (cliente == null)
        {
            return Texto("Usted no se encuentra registrado como cliente.", 404);
        }
        var telefono = nuevo.Telefono?.Trim();
        if (almacen.UsuarioPorEmail(nuevo.Email) != null
            || almacen.Datos.Usuarios.Any(u => !string.IsNullOrEmpty(telefono) && u.Telefono == telefono)
            || almacen.Datos.Usuarios.Any(u => u.CodigoCliente == cliente.CodigoCliente))
        {
            return Texto("Ingreso un email o telefono que le pretenecen a otro usuario.", 409);
        }
        var u = new UsuarioDatos
        {
            IdUsuario = almacen.Datos.Usuarios.Max(x => x.IdUsuario) + 1,
            CodigoCliente = cliente.CodigoCliente,
            Email = nuevo.Email.Trim(),
            Clave = nuevo.Clave,
            Telefono = telefono,
            Estado = true,
            FechaAfiliacion = Almacen.Hoy,
        };
        if (!string.IsNullOrEmpty(nuevo.Dispositivo))
        {
            u.Dispositivos.Add(nuevo.Dispositivo);
        }
        almacen.Datos.Usuarios.Add(u);
        Console.WriteLine($"Usuario registrado: id={u.IdUsuario} email={u.Email} cliente={u.CodigoCliente}");
        return Results.Json(almacen.AUsuario(u, nuevo.Dispositivo));
    }
});

usuario.MapPost("/registrardispositivo", (RegistrarDispositivo r) =>
{
    lock (almacen.Candado)
    {
        var u = almacen.Datos.Usuarios.FirstOrDefault(x => x.IdUsuario == r.IdUsuario);
        if (u == null || string.IsNullOrEmpty(r.NombreDispositivo))
        {
            return Texto("El usuario no existe.", 404);
        }
        if (!u.Dispositivos.Contains(r.NombreDispositivo))
        {
            u.Dispositivos.Add(r.NombreDispositivo);
        }
        Console.WriteLine($"Dispositivo {r.NombreDispositivo} registrado para usuario={u.IdUsuario}");
        return Results.Ok();
    }
});

usuario.MapPost("/cambiarcontrasena", (CambiarContrasena c) =>
{
    lock (almacen.Candado)
    {
        var u = almacen.UsuarioPorEmail(c.Email);
        if (u == null)
        {
            return Texto(CorreoDesconocido, 404);
        }
        if (string.IsNullOrEmpty(c.Contrasena))
        {
            return Texto("Debe ingresar la nueva contraseña.", 400);
        }
        u.Clave = c.Contrasena;
        Console.WriteLine($"Contraseña cambiada para {u.Email}");
        return Results.Ok();
    }
});

usuario.MapGet("/renovartoken", (string email) =>
{
    lock (almacen.Candado)
    {
        var u = almacen.UsuarioPorEmail(email);
        if (u == null)
        {
            return Texto(CorreoDesconocido, 404);
        }
        // El app guarda el cuerpo entero y lo compara con lo que escribe el usuario: código sin comillas.
        var codigo = Almacen.NuevoCodigo();
        Console.WriteLine($"Código {codigo} enviado a {u.Email}");
        return Texto(codigo, 200);
    }
});

usuario.MapPost("/registrarauditoria", (Auditoria a) =>
{
    lock (almacen.Candado)
    {
        a.IdAuditoria = almacen.Auditorias.Count + 1;
        a.Accion = (a.Accion ?? string.Empty).ReplaceLineEndings(" ");
        almacen.Auditorias.Add(a);
        Console.WriteLine($"Auditoria: usuario={a.V_ID_USUARIO} tipo={a.TipoUsuario} accion={a.Accion}");
        return Results.Ok();
    }
});

finan.MapGet("/obtenerfinanciemientos", (string CodigoCliente) =>
{
    lock (almacen.Candado)
    {
        var lista = int.TryParse(CodigoCliente, out var codigo)
            ? almacen.Datos.Financiamientos.Where(f => f.CodigoCliente == codigo).Select(almacen.Resumen).ToList()
            : new List<Financiamiento>();
        return lista.Count == 0 ? Texto("No se encontraron financiamientos", 404) : Results.Json(lista);
    }
});

// Los endpoints de un financiamiento responden 404 si el código no existe.
IResult ConFinanciamiento(string codigo, Func<FinanciamientoDatos, object> respuesta)
{
    lock (almacen.Candado)
    {
        var f = almacen.FinanciamientoPorCodigo(codigo);
        return f == null ? Texto("No existe el financiamiento.", 404) : Results.Json(respuesta(f));
    }
}

finan.MapGet("/obtenercronograma", (string CodigoFinanciamiento) =>
    ConFinanciamiento(CodigoFinanciamiento, f => Almacen.PorVencer(f).Select(c => Almacen.AFila(f, c)).ToList()));

finan.MapGet("/obtenercronogramapdf", (string CodigoFinanciamiento) =>
    ConFinanciamiento(CodigoFinanciamiento, f => f.Cuotas.Select(c => Almacen.AFila(f, c)).ToList()));

finan.MapGet("/obtenerestadocuenta", (string CodigoFinanciamiento, int? Mes, int? Anio) =>
    ConFinanciamiento(CodigoFinanciamiento, f =>
    {
        var todos = Almacen.Movimientos(f);
        return new EstadoCuentaAnios
        {
            Lista = todos.Where(m => (Mes ?? 0) <= 0 || m.FechaOperacion.Month == Mes)
                         .Where(m => (Anio ?? 0) <= 0 || m.FechaOperacion.Year == Anio).ToList(),
            Anios = todos.Select(m => m.FechaOperacion.Year).Distinct().OrderBy(a => a).ToList(),
        };
    }));

finan.MapGet("/obtenerestadocuentapdf", (string CodigoFinanciamiento) =>
    ConFinanciamiento(CodigoFinanciamiento, f => Almacen.Movimientos(f)));

// Capital e interés aún debidos de las cuotas ya vencidas y no pagadas.
finan.MapGet("/obtenercalculossimulador", (string CodigoFinanciamiento) =>
    ConFinanciamiento(CodigoFinanciamiento, f =>
    {
        var atrasadas = Almacen.Atrasadas(f);
        return new CalculosSimulador { SaldoCapital = atrasadas.Sum(c => c.Capital), Intereses = atrasadas.Sum(c => c.Interes) };
    }));

app.Run();
