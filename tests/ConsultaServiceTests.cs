/*
 * Checks ConsultaService in two ways. Missing arguments must be rejected before any connection is
 * tried. Every query in CatalogoConsultasService's catalog must return rows for today's period on
 * the server named by FormConsultasAlumnosViewerTests.CadenaConexion.
 */
using System;
using System.Linq;
using ConsultasAlumnosViewer.Models;
using ConsultasAlumnosViewer.Services;
using Xunit;

namespace ConsultasAlumnosViewer.Tests
{
    public class ConsultaServiceTests
    {
        [Fact]
        public void EjecutarConsulta_RechazaFaltantesAntesDeConectar()
        {
            // Nothing listens on this port, so only a rule broken before connecting can pass.
            ConsultaService servicio = new ConsultaService("Data Source=127.0.0.1,1;Initial Catalog=habitatbde;User ID=consultas;Password=consultas;");
            ConsultaItem conPeriodo = new ConsultaItem { StoredProcedure = "SIAE_CA_inscritos_con_datos_academicos" };
            ConsultaItem conTipo = new ConsultaItem { StoredProcedure = "SIAE_CA_orden_de_inscripcion", RequiereTipoInscripcion = true };
            PeriodoItem periodo = new PeriodoItem { ClaveCicloEscolar = "2025-2026", Periodo = "S1" };

            Assert.Throws<ArgumentNullException>(() => servicio.EjecutarConsulta(null, periodo, 1));
            // conPeriodo leaves RequiereTipoInscripcion unset, so the null type is allowed and
            // only the null period can cause this throw.
            Assert.Throws<InvalidOperationException>(() => servicio.EjecutarConsulta(conPeriodo, null, null));
            // The period is given here, so the missing inscription type, which this query
            // requires, is the only thing that can make it throw.
            Assert.Throws<InvalidOperationException>(() => servicio.EjecutarConsulta(conTipo, periodo, null));
        }

        [Fact]
        public void EjecutarConsulta_CadaConsultaDelCatalogoDevuelveFilasEnElServidor()
        {
            ConsultaService servicio = new ConsultaService(FormConsultasAlumnosViewerTests.CadenaConexion);
            // Single throws unless exactly one listed period has today's description, so the
            // server's period list is checked as well.
            PeriodoItem actual = servicio.ObtenerPeriodos().Single(p => p.DescripcionVisible == FormConsultasAlumnosViewerTests.DescripcionPeriodoActual());

            foreach (ConsultaItem consulta in CatalogoConsultasService.ObtenerConsultas())
            {
                // The stored procedure name is the assertion message, so a failure names the query
                // that came back empty.
                Assert.True(servicio.EjecutarConsulta(consulta, actual, 1).Rows.Count > 0, consulta.StoredProcedure);
            }
        }
    }
}
