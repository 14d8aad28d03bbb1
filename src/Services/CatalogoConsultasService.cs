/*
 * Builds fixed in-memory catalogs of the runnable queries and of the enrollment types. Each call
 * returns a new list, so a caller can change its copy without affecting later calls.
 */
using System.Collections.Generic;
using ConsultasAlumnosViewer.Models;

namespace ConsultasAlumnosViewer.Services
{
    public static class CatalogoConsultasService
    {
        public static List<ConsultaItem> ObtenerConsultas()
        {
            return new List<ConsultaItem>
            {
                new ConsultaItem { TextoVisible = "Alumnos con sus materias inscritas", StoredProcedure = "SIAE_CA_Inscritos_con_lista_de_materias_inscritas" },
                new ConsultaItem { TextoVisible = "Alumnos inscritos con numero de materias inscritas", StoredProcedure = "SIAE_CA_inscritos_con_totla_de_materias_preinscritas_e_inscritas" },
                new ConsultaItem { TextoVisible = "Alumnos Pre-inscritos con numero de materias inscritas", StoredProcedure = "SIAE_CA_preinscritos_con_lista_de_materias_inscritas" },
                new ConsultaItem { TextoVisible = "Alumnos inscritos con su Kardex", StoredProcedure = "SIAE_CA_inscritos_con_kardex", DeshabilitarPeriodo = true },
                new ConsultaItem { TextoVisible = "Alumnos inscritos con materias pendientes", StoredProcedure = "SIAE_CA_inscritos_con_materias_pendientes" },
                new ConsultaItem { TextoVisible = "Alumnos orden de inscripcion", StoredProcedure = "SIAE_CA_orden_de_inscripcion", RequiereTipoInscripcion = true },
                new ConsultaItem { TextoVisible = "Alumnos inscritos con datos academicos", StoredProcedure = "SIAE_CA_inscritos_con_datos_academicos" }
            };
        }

        public static List<TipoInscripcionItem> ObtenerTiposInscripcion()
        {
            return new List<TipoInscripcionItem>
            {
                new TipoInscripcionItem { Valor = 1, Texto = "Normales" },
                new TipoInscripcionItem { Valor = 2, Texto = "Servicio social" },
                new TipoInscripcionItem { Valor = 4, Texto = "Extemporaneo" },
                new TipoInscripcionItem { Valor = 3, Texto = "Extraordinario" }
            };
        }
    }
}
