/*
 * Plain data holders: a query entry pairs its display text with a stored procedure name and two
 * flags that decide which parameters ConsultaService sends, and period and enrollment type entries
 * supply those parameter values.
 */
namespace ConsultasAlumnosViewer.Models
{
    public class ConsultaItem
    {
        public string TextoVisible { get; set; }
        public string StoredProcedure { get; set; }
        public bool RequiereTipoInscripcion { get; set; }
        public bool DeshabilitarPeriodo { get; set; }
    }

    public class PeriodoItem
    {
        public string ClaveCicloEscolar { get; set; }
        public string Periodo { get; set; }
        public string DescripcionVisible { get; set; }
    }

    public class TipoInscripcionItem
    {
        public int Valor { get; set; }
        public string Texto { get; set; }
    }
}
