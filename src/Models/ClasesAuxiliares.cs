/*
 * Defines the read-only description of a selectable query and the fixed catalogs the form binds to
 * its combos. Each ConsultaItem pairs the text shown to the user with a stored procedure name and
 * two flags that tell the form whether to ask for an enrollment type and whether to lock the
 * period. CatalogoConsultasService hands out two static arrays, and ConsultaService here only
 * keeps the connection string it is given.
 */
using System.Data.SqlClient;

namespace ConsultasAlumnosViewer.Auxiliares {
    /// <summary>
    /// Immutable once constructed, since every setter is private. The form binds TextoVisible as
    /// the display text and StoredProcedure as the value.
    /// </summary>
    public sealed class ConsultaItem {
        public string TextoVisible {
            get;
            private set;
        }

        public string StoredProcedure {
            get;
            private set;
        }

        public bool RequiereTipoInscripcion {
            get;
            private set;
        }

        public bool DeshabilitarPeriodo {
            get;
            private set;
        }

        public ConsultaItem(string textoVisible, string storedProcedure, bool requiereTipoInscripcion, bool deshabilitarPeriodo) {
            TextoVisible = textoVisible;
            StoredProcedure = storedProcedure;
            RequiereTipoInscripcion = requiereTipoInscripcion;
            DeshabilitarPeriodo = deshabilitarPeriodo;
        }
    }
}

namespace ConsultasAlumnosViewer.Auxiliares {
    using ConsultasAlumnosViewer.Models;

    /// <summary>
    /// Stores the connection string as given, without checking it.
    /// </summary>
    public sealed class ConsultaService {
        private readonly string _cadenaConexion;

        public ConsultaService(string cadenaConexion) {
            _cadenaConexion = cadenaConexion;
        }

    }

    public static class CatalogoConsultasService {
        /// <summary>
        /// This order is the order of the query combo, and binding selects the first entry. Three
        /// entries pass true as the third argument and so ask for an enrollment type. Every entry
        /// passes false as the last argument, so no query in this catalog locks the period.
        /// </summary>
        private static readonly ConsultaItem[] CatalogoConsultas =
        {
            new ConsultaItem("Lista asistencia", "OWNER.SPC_PELTATIA_LISTA_ASISTENCIA", false, false),
            new ConsultaItem("Justificantes de periodo", "OWNER.SPC_PELTATIA_JUSTIFICANTES_PERIODO", true, false),
            new ConsultaItem("Certificado en proceso por alumno", "OWNER.SPC_PELTATIA_CERTIFICADO_EN_PROCESO", false, false),
            new ConsultaItem("Curso de verano", "OWNER.SPC_PELTATIA_CURSO_DE_VERANO", false, false),
            new ConsultaItem("Alcanzaron mas de 120 uds", "OWNER.SPC_PELTATIA_ALCANZARON_MAS_DE_120", false, false),
            new ConsultaItem("Porcentaje de asistencia", "OWNER.SPC_PELTATIA_PORCENTAJE_ASISTENCIA", false, false),
            new ConsultaItem("Porcentaje final", "OWNER.SPC_PELTATIA_PORCENTAJE_FINAL", false, false),
            new ConsultaItem("Alumnos en linea sin calificacion", "OWNER.SPC_PELTATIA_CALIFICACION_EN_LINEA", false, false),
            new ConsultaItem("Justificantes para maternidad y paternidad", "OWNER.SPC_PELTATIA_JUSTIFICANTES_MAT_PAT", false, false),
            new ConsultaItem("Alumnos con examen asignado sin calificacion", "OWNER.SPC_PELTATIA_CALIFICACION_EXAMEN_ASIGNADO", false, false),
            new ConsultaItem("UDS de periodo inscrito", "OWNER.SPC_PELTATIA_UDS_DE_PERIODO_INSCRITO", true, false),
            new ConsultaItem("UDS del periodo 1 vencidos", "OWNER.SPC_PELTATIA_UDS_DE_PERIODO_1_VENCIDOS", false, false),
            new ConsultaItem("Registro extemporaneo", "OWNER.SPC_PELTATIA_REGISTRO_EXTEMPORANEO", false, false),
            new ConsultaItem("Consolidado de alumnos que se dieron de baja", "OWNER.SPC_PELTATIA_CONSOLIDADO_DE_BAJAS", false, false),
            new ConsultaItem("Recalculos de porcentajes de un periodo", "OWNER.SPC_PELTATIA_RECALCULOS_POR_PERIODO", false, false),
            new ConsultaItem("Listado de alumnos bloqueados", "OWNER.SPC_PELTATIA_ALUMNOS_BLOQUEADOS", false, false),
            new ConsultaItem("Listado de tutores activos", "OWNER.SPC_PELTATIA_LISTADO_DE_TUTORES", false, false),
            new ConsultaItem("Listado de tutores bajas en general", "OWNER.SPC_PELTATIA_LISTADO_DE_TUTORES_BAJAS", false, false),
            new ConsultaItem("Listado de tutores vigentes", "OWNER.SPC_PELTATIA_LISTADO_DE_TUTORES_VIGENTES", false, false),
            new ConsultaItem("Altas de alumnos del periodo elegido", "OWNER.SPC_PELTATIA_CZFR_ALUMNOS_ALTAS_BAJAS", true, false),
            new ConsultaItem("Alumnos retirados", "OWNER.SPC_PELTATIA_CZFR_ALUMNOS_RETIRADOS", false, false),
            new ConsultaItem("UDs emitidas", "OWNER.SPC_PELTATIA_CZFR_UDS_EMITIDAS", false, false)
        };

        /// <summary>
        /// Valor runs from 1 to 6 in list order and is the value the form sends with queries that
        /// require an enrollment type.
        /// </summary>
        private static readonly TipoInscripcionItem[] TiposInscripcion =
        {
            new TipoInscripcionItem { Texto = "Todos", Valor = 1 },
            new TipoInscripcionItem { Texto = "Solo nuevos", Valor = 2 },
            new TipoInscripcionItem { Texto = "Solo presenciales", Valor = 3 },
            new TipoInscripcionItem { Texto = "Solo presenciales reinscritos", Valor = 4 },
            new TipoInscripcionItem { Texto = "Solo virtuales al termino de horario", Valor = 5 },
            new TipoInscripcionItem { Texto = "Solo virtuales en horario", Valor = 6 }
        };

        /// <summary>
        /// Returns the shared static array itself, not a copy, so every caller sees the same
        /// instances.
        /// </summary>
        public static ConsultaItem[] ObtenerConsultas() {
            return CatalogoConsultas;
        }

        public static TipoInscripcionItem[] ObtenerTiposInscripcion() {
            return TiposInscripcion;
        }
    }
}
