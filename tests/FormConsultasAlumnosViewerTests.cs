/*
 * Drives FormConsultasAlumnosViewer through its controls, found by name, against the server at
 * CadenaConexion. On opening it must list the periods and pick the current one. A query must fill
 * the grid and the count label, and the inscription-type combo must show only for one query and
 * change its rows. The Kardex query must lock the period, and a period change must clear the
 * results. Each test opens the form with Abrir, acts on its controls, then calls
 * EsperarFinDeTrabajo so that the asserts see finished results.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ConsultasAlumnosViewer.Tests
{
    /// <summary>
    /// The jobs of the form on the SQL Server stand-in (stubs/SqlServer/start.sh), on a display.
    /// Every choice here gives rows, so no MessageBox waits for a click.
    /// </summary>
    public class FormConsultasAlumnosViewerTests
    {
        /// <summary>
        /// No port is given, so the client uses SQL Server's default 1433; ConsultaServiceTests
        /// reuses this string.
        /// </summary>
        public const string CadenaConexion = "Data Source=127.0.0.1;Initial Catalog=habitatbde;User ID=consultas;Password=consultas;";

        [Fact]
        public void Inicio_ListaLosPeriodosYSeleccionaElActual()
        {
            using (FormConsultasAlumnosViewer form = Abrir())
            {
                ComboBox periodos = Buscar<ComboBox>(form, "comboBoxPeriodoRevisado");
                string[] descripciones = periodos.Items.Cast<object>().Select(periodos.GetItemText).ToArray();

                // These descriptions are fixed and do not depend on today's date, unlike the
                // selected one checked next.
                Assert.Contains("VERANO 2026", descripciones);
                Assert.Contains("ENERO / JUNIO 2025", descripciones);
                // Text is the selected item's shown text, compared with today's description worked
                // out by the same rule as the cycle library.
                Assert.Equal(DescripcionPeriodoActual(), periodos.Text);
                Assert.True(Buscar<Button>(form, "btnConsultar").Enabled);
            }
        }

        [Fact]
        public void Consultar_LlenaLaRejillaYCuentaLosRegistros()
        {
            using (FormConsultasAlumnosViewer form = Abrir())
            {
                DataGridView rejilla = Consultar(form);

                Assert.NotEqual(0, rejilla.Rows.Count);
                Assert.Equal("Registros: " + rejilla.Rows.Count, Buscar<Label>(form, "labelTotalRegistros").Text);
            }
        }

        [Fact]
        public void TipoInscripcion_SeMuestraSoloParaOrdenDeInscripcionYFiltraLasFilas()
        {
            using (FormConsultasAlumnosViewer form = Abrir())
            {
                ComboBox consultas = Buscar<ComboBox>(form, "comboBoxTipoConsulta");
                ComboBox tipos = Buscar<ComboBox>(form, "comboBoxTipoInscripcion");

                // BuscarIndice gives -1 for a missing text, and SelectedIndex -1 clears the
                // selection rather than throwing, so a renamed query shows up as a failed assert
                // further on.
                consultas.SelectedIndex = BuscarIndice(consultas, "Alumnos orden de inscripcion");
                Assert.True(tipos.Visible);
                // The first two inscription types must give different Matricula lists, each joined
                // in grid order.
                tipos.SelectedIndex = 0;
                string normales = Matriculas(Consultar(form));
                tipos.SelectedIndex = 1;
                string servicioSocial = Matriculas(Consultar(form));
                Assert.NotEqual(normales, servicioSocial);

                consultas.SelectedIndex = BuscarIndice(consultas, "Alumnos con sus materias inscritas");
                Assert.False(tipos.Visible);
            }
        }

        [Fact]
        public void BloqueoDePeriodo_ElKardexUsaElPeriodoActual()
        {
            using (FormConsultasAlumnosViewer form = Abrir())
            {
                ComboBox consultas = Buscar<ComboBox>(form, "comboBoxTipoConsulta");
                ComboBox periodos = Buscar<ComboBox>(form, "comboBoxPeriodoRevisado");
                // VERANO 2026 is chosen first, so choosing the Kardex query must move the combo
                // back, which shows the lock resets the period rather than only disabling it.
                periodos.SelectedIndex = BuscarIndice(periodos, "VERANO 2026");

                consultas.SelectedIndex = BuscarIndice(consultas, "Alumnos inscritos con su Kardex");

                Assert.False(periodos.Enabled);
                Assert.Equal(DescripcionPeriodoActual(), periodos.Text);
                Assert.NotEqual(0, Consultar(form).Rows.Count);
            }
        }

        [Fact]
        public void CambioDePeriodo_LimpiaLaRejillaYElConteo()
        {
            using (FormConsultasAlumnosViewer form = Abrir())
            {
                DataGridView rejilla = Consultar(form);
                Assert.NotEqual(0, rejilla.Rows.Count);

                ComboBox periodos = Buscar<ComboBox>(form, "comboBoxPeriodoRevisado");
                // DescripcionPeriodoActual never returns VERANO 2026, so this is always a real
                // change of selection.
                periodos.SelectedIndex = BuscarIndice(periodos, "VERANO 2026");

                Assert.Equal(0, rejilla.Rows.Count);
                Assert.Equal("Registros: 0", Buscar<Label>(form, "labelTotalRegistros").Text);
            }
        }

        /// <summary>
        /// By the rule of the cycle library: August to December of Y is S1 of "Y-(Y+1)", shown as
        /// "AGOSTO / DICIEMBRE Y"; January to July is S2 of "(Y-1)-Y", shown as "ENERO / JUNIO Y".
        /// </summary>
        public static string DescripcionPeriodoActual()
        {
            DateTime hoy = DateTime.Now;
            // A day in March 2026 gives "ENERO / JUNIO 2026" and one in September 2025 gives
            // "AGOSTO / DICIEMBRE 2025"; the year shown is the calendar year, not the first year
            // of the cycle.
            return hoy.Month >= 8 ? "AGOSTO / DICIEMBRE " + hoy.Year : "ENERO / JUNIO " + hoy.Year;
        }

        /// <summary>
        /// Shows the form as Program.Main does and pumps its messages until the start-up load ends.
        /// </summary>
        private static FormConsultasAlumnosViewer Abrir()
        {
            // The form's background workers report back through the WinForms context, not xunit's.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            FormConsultasAlumnosViewer form = new FormConsultasAlumnosViewer(CadenaConexion);
            // Show rather than ShowDialog leaves this thread free to pump the form's messages
            // itself.
            form.Show();
            EsperarFinDeTrabajo(form);
            return form;
        }

        private static DataGridView Consultar(Form form)
        {
            Buscar<Button>(form, "btnConsultar").PerformClick();
            EsperarFinDeTrabajo(form);
            return Buscar<DataGridView>(form, "dgvConsulta");
        }

        /// <summary>
        /// The progress bar shows while the start-up load or a query runs.
        /// </summary>
        private static void EsperarFinDeTrabajo(Form form)
        {
            ProgressBar espera = Buscar<ProgressBar>(form, "pgbEspera");
            Stopwatch reloj = Stopwatch.StartNew();
            // Pumps at least once, then stops when the bar hides or after 30 seconds, so a stuck
            // job fails the assert instead of hanging the run.
            do
            {
                // Runs the queued completion callbacks on this thread, where the workers report
                // through the context set in Abrir.
                Application.DoEvents();
                Thread.Sleep(10);
            }
            while (espera.Visible && reloj.Elapsed < TimeSpan.FromSeconds(30));

            Assert.False(espera.Visible, "The form's background work did not end.");
        }

        private static T Buscar<T>(Form form, string nombre) where T : Control
        {
            // Find with searchAllChildren true looks inside nested containers; Single throws when
            // the name is missing or used twice, and the cast throws for another control type.
            return (T)form.Controls.Find(nombre, true).Single();
        }

        private static int BuscarIndice(ComboBox combo, string texto)
        {
            // Matches the shown text from GetItemText, the same text a user reads, and gives -1
            // when no item has it.
            return Array.IndexOf(combo.Items.Cast<object>().Select(combo.GetItemText).ToArray(), texto);
        }

        private static string Matriculas(DataGridView rejilla)
        {
            // Needs a column named Matricula, or the cell lookup throws; null cells join as empty
            // text.
            return string.Join(",", rejilla.Rows.Cast<DataGridViewRow>().Select(fila => fila.Cells["Matricula"].Value));
        }
    }
}
