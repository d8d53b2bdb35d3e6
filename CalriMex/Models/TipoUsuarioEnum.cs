namespace CalriMex.Models
{
    /// <summary>
    /// Tipos de usuario que se envían en la auditoría (Auditoria.TipoUsuario es un int).
    /// </summary>
    public static class TipoUsuarioEnum
    {
        public const int Técnico = 2;
    }
}
