// Stand-in for the maker's Calcular_Ciclo_Periodo library, which is not available here. It holds
// only what FormConsultasAlumnosViewer calls. It works the cycle and period out of the date alone:
// it uses neither the connection string nor the first and last arguments of
// GetCicloEscolarActualYAnterior.
using System;

namespace Calcular_Ciclo_Periodo
{
    public class CicloEscolar
    {
        public string Ciclo { get; set; }
        public string Periodo { get; set; }
    }

    public class CiclosEscolaresResult
    {
        public CicloEscolar CicloEscolarActual { get; set; }
    }

    public class CiclosEscolaresFacade
    {
        public CiclosEscolaresFacade(string cadenaConexion)
        {
        }

        /// <summary>
        /// August to December of year Y is period S1 of cycle "Y-(Y+1)"; January to July is period
        /// S2 of cycle "(Y-1)-Y".
        /// </summary>
        public CiclosEscolaresResult GetCicloEscolarActualYAnterior(int numero, DateTime fecha, bool incluirAnterior)
        {
            int primerAnio = fecha.Month >= 8 ? fecha.Year : fecha.Year - 1;
            return new CiclosEscolaresResult
            {
                CicloEscolarActual = new CicloEscolar
                {
                    Ciclo = primerAnio + "-" + (primerAnio + 1),
                    Periodo = fecha.Month >= 8 ? "S1" : "S2"
                }
            };
        }
    }
}
