/*
 * Runs the viewer's database reads against SQL Server, opening a new connection on each call from
 * the connection string stored at construction. ObtenerPeriodos supplies the period list a caller
 * picks from. EjecutarConsulta takes a catalog entry plus the chosen period and enrollment type,
 * adds only the parameters the entry's flags ask for, and returns the procedure's first result set
 * as a DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ConsultasAlumnosViewer.Models;

namespace ConsultasAlumnosViewer.Services
{
    public class ConsultaService
    {
        /// <summary>
        /// Set once in the constructor and shared by every method; no connection is kept open
        /// between calls.
        /// </summary>
        private readonly string _cadenaConexion;

        public ConsultaService(string cadenaConexion)
        {
            // Rejecting null or empty here makes a missing setting fail at construction instead of
            // at the first query.
            if (string.IsNullOrEmpty(cadenaConexion))
            {
                throw new ArgumentException("La cadena de conexion es obligatoria.", "cadenaConexion");
            }

            _cadenaConexion = cadenaConexion;
        }

        /// <summary>
        /// Returns the database server's clock rather than the local machine's.
        /// </summary>
        public DateTime ObtenerFechaServidor()
        {
            using (SqlConnection conexion = new SqlConnection(_cadenaConexion))
            using (SqlCommand comando = new SqlCommand("SELECT GETDATE()", conexion))
            {
                conexion.Open();
                return Convert.ToDateTime(comando.ExecuteScalar());
            }
        }

        public List<PeriodoItem> ObtenerPeriodos()
        {
            List<PeriodoItem> periodos = new List<PeriodoItem>();

            // Labels depend on the period code: S1, IV, AN and C1 take the key's left four
            // characters, and the other known codes take the right four. For key '2023-2024', S1
            // gives 'AGOSTO / DICIEMBRE 2023' and S2 gives 'ENERO / JUNIO 2024'. Unknown codes
            // fall back to 'key / period'. Rows are sorted newest key first, then by the calendar
            // rank in the second CASE, with unknown codes last at 99.
            string query =
@"
SELECT
    ce.clave_ciclo_escolar,
    ce.periodo,
    CASE ce.periodo
        WHEN 'S1' THEN 'AGOSTO / DICIEMBRE ' + LEFT(ce.clave_ciclo_escolar, 4)
        WHEN 'S2' THEN 'ENERO / JUNIO ' + RIGHT(ce.clave_ciclo_escolar, 4)
        WHEN 'VE' THEN 'VERANO ' + RIGHT(ce.clave_ciclo_escolar, 4)
        WHEN 'IV' THEN 'INVIERNO ' + LEFT(ce.clave_ciclo_escolar, 4)
        WHEN 'AN' THEN 'AGOSTO / JUNIO ' + LEFT(ce.clave_ciclo_escolar, 4)
        WHEN 'C1' THEN 'SEPTIEMBRE / DICIEMBRE ' + LEFT(ce.clave_ciclo_escolar, 4)
        WHEN 'C2' THEN 'ENERO / ABRIL ' + RIGHT(ce.clave_ciclo_escolar, 4)
        WHEN 'C3' THEN 'MAYO / AGOSTO ' + RIGHT(ce.clave_ciclo_escolar, 4)
        ELSE ce.clave_ciclo_escolar + ' / ' + ce.periodo
    END AS DescripcionVisible
FROM CiclosEscolares AS ce
ORDER BY
    ce.clave_ciclo_escolar DESC,
    CASE ce.periodo
        WHEN 'AN' THEN 1
        WHEN 'S1' THEN 2
        WHEN 'C1' THEN 3
        WHEN 'IV' THEN 4
        WHEN 'C2' THEN 5
        WHEN 'S2' THEN 6
        WHEN 'C3' THEN 7
        WHEN 'VE' THEN 8
        ELSE 99
    END;";

            using (SqlConnection conexion = new SqlConnection(_cadenaConexion))
            using (SqlCommand comando = new SqlCommand(query, conexion))
            {
                conexion.Open();
                using (SqlDataReader lector = comando.ExecuteReader())
                {
                    while (lector.Read())
                    {
                        // Convert.ToString turns a NULL column into an empty string rather than
                        // null.
                        periodos.Add(new PeriodoItem
                        {
                            ClaveCicloEscolar = Convert.ToString(lector["clave_ciclo_escolar"]),
                            Periodo = Convert.ToString(lector["periodo"]),
                            DescripcionVisible = Convert.ToString(lector["DescripcionVisible"])
                        });
                    }
                }
            }

            return periodos;
        }

        /// <summary>
        /// Missing selections throw before the connection is ever opened. A period or enrollment
        /// type the entry does not use is ignored, even when it is null.
        /// </summary>
        public DataTable EjecutarConsulta(ConsultaItem consulta, PeriodoItem periodo, int? tipoInscripcion)
        {
            if (consulta == null)
            {
                throw new ArgumentNullException("consulta");
            }

            DataTable resultado = new DataTable();

            using (SqlConnection conexion = new SqlConnection(_cadenaConexion))
            using (SqlCommand comando = new SqlCommand(consulta.StoredProcedure, conexion))
            {
                // The entry's StoredProcedure name is the command text, so it must match a
                // procedure that exists in the database.
                comando.CommandType = CommandType.StoredProcedure;

                if (!consulta.DeshabilitarPeriodo)
                {
                    if (periodo == null)
                    {
                        throw new InvalidOperationException("Debe seleccionar un periodo para ejecutar la consulta.");
                    }

                    comando.Parameters.Add("@ClaveCicloEscolar", SqlDbType.VarChar, 9).Value = periodo.ClaveCicloEscolar;
                    comando.Parameters.Add("@Periodo", SqlDbType.Char, 2).Value = periodo.Periodo;
                }

                if (consulta.RequiereTipoInscripcion)
                {
                    if (!tipoInscripcion.HasValue)
                    {
                        throw new InvalidOperationException("Debe seleccionar un tipo de inscripcion.");
                    }

                    comando.Parameters.Add("@TipoInscripcion", SqlDbType.Int).Value = tipoInscripcion.Value;
                }

                // Because the connection is still closed here, Fill opens and closes it itself.
                // When the procedure returns no rows, the table still gets its columns.
                using (SqlDataAdapter adaptador = new SqlDataAdapter(comando))
                {
                    adaptador.Fill(resultado);
                }
            }

            return resultado;
        }
    }
}
