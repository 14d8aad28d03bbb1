/*
 * Shows a window where the user picks a predefined student query, a period and sometimes an
 * enrollment type, runs the query against the database and lists the rows in a grid that can be
 * exported to Excel. Load binds the fixed catalogs and locks the controls. Shown then starts a
 * BackgroundWorker that reads the periods and the current school cycle, and its completion handler
 * fills the period combo and unlocks the form. Each query runs on its own BackgroundWorker. Two
 * flags, _cargandoInicial and _enEjecucion, together decide which controls are enabled, whether
 * the wait bar shows and whether filter changes clear the grid.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using MandarGridAExcel;

using ConsultasAlumnosViewer.Models;
using ConsultasAlumnosViewer.Services;
using Calcular_Ciclo_Periodo;

namespace ConsultasAlumnosViewer
{
    public partial class FormConsultasAlumnosViewer : Form
    {
        private readonly string _cadenaConexion;
        private readonly ConsultaService _consultaService;
        /// <summary>
        /// True while a query runs on a worker. Together with _cargandoInicial it blocks a second
        /// query, export and clearing of the grid.
        /// </summary>
        private bool _enEjecucion;
        /// <summary>
        /// True from the end of Load until the initial worker finishes, whether it succeeds or
        /// fails.
        /// </summary>
        private bool _cargandoInicial;
        /// <summary>
        /// Set only after the periods reach the combo. If the initial load fails it stays false and
        /// Consultar does nothing, because Shown is raised only the first time the form is
        /// displayed.
        /// </summary>
        private bool _pantallaLista;
        private readonly CiclosEscolaresFacade _ciclosEscolaresFacade;
        /// <summary>
        /// Cycle key and period of the current school cycle, empty until the initial load
        /// completes; SeleccionarPeriodoActualEnCombo ignores them while either is empty.
        /// </summary>
        private string _claveCicloEscolarActual = string.Empty;
        private string _periodoActual = string.Empty;

        public FormConsultasAlumnosViewer(string cadenaConexion)
        {
            // A null or empty string stops construction here, before any service or control is
            // created.
            if (string.IsNullOrEmpty(cadenaConexion))
            {
                throw new ArgumentException("La cadena de conexion es obligatoria.", "cadenaConexion");
            }

            _cadenaConexion = cadenaConexion;
            _consultaService = new ConsultaService(_cadenaConexion);
            _ciclosEscolaresFacade = new CiclosEscolaresFacade(_cadenaConexion);

            // The controls must exist before SuscribirEventos attaches handlers to them.
            InitializeComponent();
            SuscribirEventos();
        }

        /// <summary>
        /// Attaches every event this form reacts to, once, from the constructor.
        /// </summary>
        private void SuscribirEventos()
        {
            Load += FormConsultasAlumnosViewer_Load;
            Shown += FormConsultasAlumnosViewer_Shown;
            btnConsultar.Click += btnConsultar_Click;
            btnExportarExcel.Click += btnExportarExcel_Click;
            comboBoxTipoConsulta.SelectedIndexChanged += comboBoxTipoConsulta_SelectedIndexChanged;
            comboBoxPeriodoRevisado.SelectedIndexChanged += comboBoxPeriodoRevisado_SelectedIndexChanged;
            comboBoxTipoInscripcion.SelectedIndexChanged += comboBoxTipoInscripcion_SelectedIndexChanged;
            panelTipo.Resize += panelTipo_Resize;
            panelTipo.Paint += panelTipo_Paint;
        }

        private void FormConsultasAlumnosViewer_Load(object sender, EventArgs e)
        {
            try
            {
                // An exception from binding the catalogs is shown as a message, but the form still
                // opens and Shown still starts the background load.
                InicializarPantallaBase();
            }
            catch (Exception ex)
            {
                MostrarError("No se pudo inicializar la pantalla.", ex);
            }
        }

        private void FormConsultasAlumnosViewer_Shown(object sender, EventArgs e)
        {
            // Keeps the periods from being loaded a second time once the screen is ready.
            if (_pantallaLista)
            {
                return;
            }

            CargarInicialEnSegundoPlano();
        }

        /// <summary>
        /// Runs on the UI thread during Load. Each data-bound combo gets its DisplayMember and
        /// ValueMember before its DataSource, so items show the right property from the start.
        /// </summary>
        private void InicializarPantallaBase()
        {
            dgvConsulta.AutoGenerateColumns = true;
            dgvConsulta.DataSource = null;

            panelTipo.BorderStyle = BorderStyle.None;
            // The panel's own border is switched off because panelTipo_Paint draws a rounded one
            // that matches this clipping region; both use radius 14.
            AplicarEsquinasRedondeadasPanelTipo(14);

            labelTotalRegistros.Text = "Registros: 0";
            pgbEspera.Style = ProgressBarStyle.Marquee;
            pgbEspera.MarqueeAnimationSpeed = 30;

            comboBoxTipoConsulta.DisplayMember = "TextoVisible";
            comboBoxTipoConsulta.ValueMember = "StoredProcedure";
            // Binding can raise SelectedIndexChanged for the first query, and that handler runs
            // while both busy flags are still false.
            comboBoxTipoConsulta.DataSource = CatalogoConsultasService.ObtenerConsultas();

            comboBoxTipoInscripcion.DisplayMember = "Texto";
            comboBoxTipoInscripcion.ValueMember = "Valor";
            comboBoxTipoInscripcion.DataSource = CatalogoConsultasService.ObtenerTiposInscripcion();

            AplicarReglasPorTipoConsulta();
            // Called last so that any control a binding event enabled ends up disabled until
            // CargarInicialEnSegundoPlano delivers the periods.
            SetUiCargandoInicial(true);
        }

        /// <summary>
        /// The clipping region is built from the current size, so it is rebuilt on every resize and
        /// the border is repainted.
        /// </summary>
        private void panelTipo_Resize(object sender, EventArgs e)
        {
            AplicarEsquinasRedondeadasPanelTipo(14);
            panelTipo.Invalidate();
        }

        private void panelTipo_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // The rectangle is one pixel smaller than the panel so that the right and bottom
            // strokes of the 1-pixel pen fall inside the region set by
            // AplicarEsquinasRedondeadasPanelTipo. At full size those strokes would be clipped
            // away.
            Rectangle rect = new Rectangle(0, 0, panelTipo.Width - 1, panelTipo.Height - 1);

            using (System.Drawing.Drawing2D.GraphicsPath path = CrearRutaRectanguloRedondeado(rect, 14))
            using (Pen borderPen = new Pen(Color.Black, 1f))
            {
                e.Graphics.DrawPath(borderPen, path);
            }
        }

        /// <summary>
        /// Clips the panel to a rounded rectangle of the given radius. It does nothing while the
        /// panel has no area.
        /// </summary>
        private void AplicarEsquinasRedondeadasPanelTipo(int radio)
        {
            if (panelTipo.Width <= 0 || panelTipo.Height <= 0)
            {
                return;
            }

            Rectangle rect = new Rectangle(0, 0, panelTipo.Width, panelTipo.Height);

            using (System.Drawing.Drawing2D.GraphicsPath path = CrearRutaRectanguloRedondeado(rect, radio))
            {
                // The previous Region is disposed only after the new one is assigned, so the
                // control never holds a disposed region and each resize frees the old one.
                Region oldRegion = panelTipo.Region;
                panelTipo.Region = new Region(path);

                if (oldRegion != null)
                {
                    oldRegion.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds a closed path of four quarter-circle arcs, one per corner, joined by straight
        /// edges.
        /// </summary>
        private static System.Drawing.Drawing2D.GraphicsPath CrearRutaRectanguloRedondeado(Rectangle rect, int radio)
        {
            // The diameter is capped by the shorter side so that opposite arcs never overlap. For
            // the 717 by 91 panel with radius 14 it is min(28, 91) = 28; a panel 20 pixels high
            // would get 20.
            int diametro = Math.Min(radio * 2, Math.Min(rect.Width, rect.Height));

            // With a diameter of 0 or 1, for example a panel 1 pixel high, a plain rectangle path
            // is returned instead of arcs.
            if (diametro < 2)
            {
                System.Drawing.Drawing2D.GraphicsPath simplePath = new System.Drawing.Drawing2D.GraphicsPath();
                simplePath.AddRectangle(rect);
                return simplePath;
            }

            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            Rectangle arco = new Rectangle(rect.X, rect.Y, diametro, diametro);

            // Angles run clockwise on screen from the positive x axis. The same arc box moves to
            // each corner: 180 gives the top-left corner, 270 top-right, 0 bottom-right and 90
            // bottom-left.
            path.AddArc(arco, 180, 90);

            arco.X = rect.Right - diametro;
            path.AddArc(arco, 270, 90);

            arco.Y = rect.Bottom - diametro;
            path.AddArc(arco, 0, 90);

            arco.X = rect.X;
            path.AddArc(arco, 90, 90);

            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Shows the wait state, then reads the data on a worker thread. The completion handler
        /// runs back on the UI thread that created the worker and is the only part that touches
        /// controls.
        /// </summary>
        private void CargarInicialEnSegundoPlano()
        {
            SetUiCargandoInicial(true);

            BackgroundWorker worker = new BackgroundWorker();
            // Exceptions thrown by ObtenerDatosCargaInicial, such as the one for an empty period
            // list, reach the completion handler as e.Error.
            worker.DoWork += delegate(object sender, DoWorkEventArgs e) { e.Result = ObtenerDatosCargaInicial(); };
            worker.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e) {
                if (e.Error != null) {
                    SetUiCargandoInicial(false);
                    MostrarError("No se pudo terminar de cargar la pantalla.", e.Error);
                    return;
                }

                DatosCargaInicial datos = e.Result as DatosCargaInicial;
                if (datos == null)
                {
                    SetUiCargandoInicial(false);
                    MostrarError("No se pudo terminar de cargar la pantalla.", new InvalidOperationException("No se recibieron datos de inicio."));
                    return;
                }

                // _pantallaLista becomes true only if the combo fills without error; the finally
                // block unlocks the controls in both outcomes.
                try
                {
                    CargarPeriodosEnUI(datos);
                    _pantallaLista = true;
                }
                catch (Exception ex)
                {
                    MostrarError("No se pudo terminar de cargar la pantalla.", ex);
                }
                finally
                {
                    SetUiCargandoInicial(false);
                }
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread and touches no control. It queries the services and packs the
        /// results into DatosCargaInicial for the UI thread.
        /// </summary>
        private DatosCargaInicial ObtenerDatosCargaInicial()
        {
            List<PeriodoItem> periodos = _consultaService.ObtenerPeriodos();
            if (periodos == null || periodos.Count == 0)
            {
                // A null or empty period list counts as a load failure, so the form never becomes
                // ready with an empty period combo.
                throw new InvalidOperationException("No se encontraron periodos academicos en la base de datos.");
            }

            string claveCicloEscolarActual = string.Empty;
            string periodoActual = string.Empty;
            ObtenerCicloEscolarActual(out claveCicloEscolarActual, out periodoActual);

            return new DatosCargaInicial()
            {
                Periodos = periodos,
                ClaveCicloEscolarActual = claveCicloEscolarActual,
                PeriodoActual = periodoActual
            };
        }

        /// <summary>
        /// Stores the current cycle, binds the periods and preselects the period whose cycle key
        /// and period both match, compared without regard to case. If nothing matches, the first
        /// period is selected.
        /// </summary>
        private void CargarPeriodosEnUI(DatosCargaInicial datos)
        {
            _claveCicloEscolarActual = datos.ClaveCicloEscolarActual;
            _periodoActual = datos.PeriodoActual;

            comboBoxPeriodoRevisado.DisplayMember = "DescripcionVisible";
            comboBoxPeriodoRevisado.ValueMember = "Periodo";
            // Any SelectedIndexChanged raised by binding or selecting here leaves the grid alone,
            // because _cargandoInicial is still true.
            comboBoxPeriodoRevisado.DataSource = datos.Periodos;

            int indicePeriodoActual = -1;
            for (int i = 0; i < comboBoxPeriodoRevisado.Items.Count; i++)
            {
                PeriodoItem item = comboBoxPeriodoRevisado.Items[i] as PeriodoItem;
                if (item != null &&
                    string.Equals(item.ClaveCicloEscolar, datos.ClaveCicloEscolarActual, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(item.Periodo, datos.PeriodoActual, StringComparison.OrdinalIgnoreCase))
                {
                    indicePeriodoActual = i;
                    break;
                }
            }

            if (indicePeriodoActual >= 0)
            {
                comboBoxPeriodoRevisado.SelectedIndex = indicePeriodoActual;
            }
            else if (comboBoxPeriodoRevisado.Items.Count > 0)
            {
                comboBoxPeriodoRevisado.SelectedIndex = 0;
            }

            // Re-applied now that the current cycle is known, so a query that locks the period
            // moves to the current one.
            AplicarReglasPorTipoConsulta();
        }

        /// <summary>
        /// Takes the date from the database server rather than the client clock and derives the
        /// current cycle from it. Runs on the worker thread.
        /// </summary>
        private void ObtenerCicloEscolarActual(out string claveCicloEscolar, out string periodo)
        {
            DateTime fechaActual = _consultaService.ObtenerFechaServidor();
            CiclosEscolaresResult ciclosEscolares = _ciclosEscolaresFacade.GetCicloEscolarActualYAnterior(6, fechaActual, false);
            CicloEscolar cicloEscolarActual = ciclosEscolares.CicloEscolarActual;

            claveCicloEscolar = cicloEscolarActual.Ciclo;
            periodo = cicloEscolarActual.Periodo;
        }

        /// <summary>
        /// The rules are applied first because ActualizarEstadoControles reads the visibility and
        /// period flag they set. The grid is then cleared, since its rows belong to another query.
        /// </summary>
        private void comboBoxTipoConsulta_SelectedIndexChanged(object sender, EventArgs e)
        {
            AplicarReglasPorTipoConsulta();
            ActualizarEstadoControles();
            LimpiarResultadosPorCambioFiltros();
        }

        private void comboBoxPeriodoRevisado_SelectedIndexChanged(object sender, EventArgs e)
        {
            LimpiarResultadosPorCambioFiltros();
        }

        private void comboBoxTipoInscripcion_SelectedIndexChanged(object sender, EventArgs e)
        {
            LimpiarResultadosPorCambioFiltros();
        }

        /// <summary>
        /// Drops the results whenever a filter changes, so the grid and counter never show rows
        /// from other criteria. It does nothing while either busy flag is set.
        /// </summary>
        private void LimpiarResultadosPorCambioFiltros()
        {
            if (_cargandoInicial || _enEjecucion)
            {
                return;
            }

            dgvConsulta.DataSource = null;
            labelTotalRegistros.Text = "Registros: 0";
        }

        /// <summary>
        /// Shows the enrollment-type label and combo only for queries that require them, and locks
        /// the period combo for queries flagged to ignore it. With no query selected, the pair is
        /// hidden and the period combo is enabled. ActualizarEstadoControles can later override
        /// Enabled while the form is busy.
        /// </summary>
        private void AplicarReglasPorTipoConsulta()
        {
            ConsultaItem consulta = comboBoxTipoConsulta.SelectedItem as ConsultaItem;
            bool requiereTipoInscripcion = (consulta != null) && consulta.RequiereTipoInscripcion;
            bool deshabilitarPeriodo = (consulta != null) && consulta.DeshabilitarPeriodo;

            labelTipoInscripcion.Visible = requiereTipoInscripcion;
            comboBoxTipoInscripcion.Visible = requiereTipoInscripcion;
            comboBoxPeriodoRevisado.Enabled = !deshabilitarPeriodo;

            if (deshabilitarPeriodo)
            {
                SeleccionarPeriodoActualEnCombo();
            }
        }

        /// <summary>
        /// Uses the same case-insensitive match as CargarPeriodosEnUI. If nothing matches, the
        /// current selection is kept.
        /// </summary>
        private void SeleccionarPeriodoActualEnCombo()
        {
            if (string.IsNullOrEmpty(_claveCicloEscolarActual) || string.IsNullOrEmpty(_periodoActual))
            {
                return;
            }

            for (int i = 0; i < comboBoxPeriodoRevisado.Items.Count; i++)
            {
                PeriodoItem item = comboBoxPeriodoRevisado.Items[i] as PeriodoItem;
                if (item != null &&
                    string.Equals(item.ClaveCicloEscolar, _claveCicloEscolarActual, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(item.Periodo, _periodoActual, StringComparison.OrdinalIgnoreCase))
                {
                    comboBoxPeriodoRevisado.SelectedIndex = i;
                    return;
                }
            }
        }

        /// <summary>
        /// Ignored until the screen is ready and while the form is busy; otherwise it validates the
        /// selections and hands them to the worker.
        /// </summary>
        private void btnConsultar_Click(object sender, EventArgs e)
        {
            if (!_pantallaLista || _cargandoInicial || _enEjecucion)
            {
                return;
            }

            ConsultaItem consulta = comboBoxTipoConsulta.SelectedItem as ConsultaItem;
            PeriodoItem periodo = comboBoxPeriodoRevisado.SelectedItem as PeriodoItem;
            int? tipoInscripcion = null;

            if (consulta == null)
            {
                MessageBox.Show("Debe seleccionar un tipo de consulta.", "Consultas de alumnos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // A period is required only when the query uses it; a period-locked query may pass a
            // null period.
            if (!consulta.DeshabilitarPeriodo && periodo == null)
            {
                MessageBox.Show("Debe seleccionar un periodo.", "Consultas de alumnos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (consulta.RequiereTipoInscripcion)
            {
                TipoInscripcionItem tipoSeleccionado = comboBoxTipoInscripcion.SelectedItem as TipoInscripcionItem;
                if (tipoSeleccionado == null)
                {
                    MessageBox.Show("Debe seleccionar un tipo de inscripcion.", "Consultas de alumnos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Choosing "Solo nuevos", for example, sends 2; queries that do not need the type
                // send null.
                tipoInscripcion = tipoSeleccionado.Valor;
            }

            EjecutarConsultaEnSegundoPlano(consulta, periodo, tipoInscripcion);
        }

        /// <summary>
        /// The worker delegate captures the arguments, so later changes to the combos do not affect
        /// a running query.
        /// </summary>
        private void EjecutarConsultaEnSegundoPlano(ConsultaItem consulta, PeriodoItem periodo, int? tipoInscripcion)
        {
            SetUiEnEjecucion(true);

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += delegate(object sender, DoWorkEventArgs e) { e.Result = _consultaService.EjecutarConsulta(consulta, periodo, tipoInscripcion); };
            worker.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e) {
                // The busy state is cleared first so the controls come back even when the query
                // failed.
                SetUiEnEjecucion(false);

                if (e.Error != null) {
                    MostrarError("Ocurrio un error al ejecutar la consulta.", e.Error);
                    return;
                }

                DataTable resultado = e.Result as DataTable;
                if (resultado == null)
                {
                    // A missing result is shown as an empty table, so the counter reads 0 and
                    // export reports that there is nothing to export.
                    resultado = new DataTable();
                }

                dgvConsulta.DataSource = resultado;
                labelTotalRegistros.Text = "Registros: " + resultado.Rows.Count.ToString();

                if (resultado.Rows.Count == 0)
                {
                    MessageBox.Show("No hay datos para mostrar con los criterios seleccionados.", "Consultas de alumnos", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Both setters change one flag, then recompute the controls and the indicator from both
        /// flags, so overlapping states combine instead of overwriting each other.
        /// </summary>
        private void SetUiCargandoInicial(bool cargando)
        {
            _cargandoInicial = cargando;
            ActualizarEstadoControles();
            ActualizarIndicadorCarga();
        }

        private void SetUiEnEjecucion(bool enEjecucion)
        {
            _enEjecucion = enEjecucion;
            ActualizarEstadoControles();
            ActualizarIndicadorCarga();
        }

        private void ActualizarEstadoControles()
        {
            // Controls are usable only when neither flag is set. The period combo also stays
            // locked for period-locked queries, and the enrollment combo is enabled only while its
            // label is visible.
            bool habilitar = !_cargandoInicial && !_enEjecucion;

            btnConsultar.Enabled = habilitar;
            btnExportarExcel.Enabled = habilitar;
            comboBoxTipoConsulta.Enabled = habilitar;
            comboBoxPeriodoRevisado.Enabled = habilitar && !ConsultaDeshabilitaPeriodo();
            comboBoxTipoInscripcion.Enabled = habilitar && labelTipoInscripcion.Visible;
        }

        private void ActualizarIndicadorCarga()
        {
            bool mostrarProgreso = _cargandoInicial || _enEjecucion;
            // The wait bar and the record counter share the same strip above the grid, so one is
            // hidden while the other shows.
            pgbEspera.Visible = mostrarProgreso;
            labelTotalRegistros.Visible = !mostrarProgreso;
            this.UseWaitCursor = mostrarProgreso;
        }

        private bool ConsultaDeshabilitaPeriodo()
        {
            ConsultaItem consulta = comboBoxTipoConsulta.SelectedItem as ConsultaItem;
            return (consulta != null) && consulta.DeshabilitarPeriodo;
        }

        /// <summary>
        /// Exports what the grid shows. A grid cleared by a filter change has no DataTable source
        /// and is reported as empty.
        /// </summary>
        private void btnExportarExcel_Click(object sender, EventArgs e)
        {
            if (_cargandoInicial || _enEjecucion)
            {
                return;
            }

            DataTable tabla = dgvConsulta.DataSource as DataTable;
            if (tabla == null || tabla.Rows.Count == 0)
            {
                MessageBox.Show("No hay informacion para exportar.", "Consultas de alumnos", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            try
            {
                ExportadorUltra.ExportarDatosExcelUltra(dgvConsulta, "Consultas de alumnos");
            }
            catch (Exception ex)
            {
                MostrarError("No se pudo exportar la informacion a Excel.", ex);
            }
        }

        /// <summary>
        /// Shows the friendly text, a blank line, a "Detalle tecnico:" heading and the exception's
        /// Message only, without the stack trace or inner exceptions.
        /// </summary>
        private static void MostrarError(string mensajeAmigable, Exception ex)
        {
            MessageBox.Show(
                mensajeAmigable + Environment.NewLine + Environment.NewLine + "Detalle tecnico:" + Environment.NewLine + ex.Message,
                "Consultas de alumnos",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }

        /// <summary>
        /// Carries the worker thread's results to the completion handler through e.Result.
        /// </summary>
        private class DatosCargaInicial
        {
            public List<PeriodoItem> Periodos {
                get;
                set;
            }

            public string ClaveCicloEscolarActual {
                get;
                set;
            }

            public string PeriodoActual {
                get;
                set;
            }
        }
    }
}
