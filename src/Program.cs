/*
 * Enables visual styles, reads the connection string from settings and opens the query form, or
 * shows an error and exits when the setting is empty.
 */
using System;
using System.Windows.Forms;

namespace ConsultasAlumnosViewer {
    internal static class Program {
        [STAThread]
        private static void Main() {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The connection string is the CadenaConexion setting of App.config.
            string cadenaConexion = Properties.Settings.Default.CadenaConexion;
            // An empty setting ends the program here, before the form's constructor would throw.
            if (string.IsNullOrEmpty(cadenaConexion)) {
                MessageBox.Show("No se definio una cadena de conexion valida.", "Consultas de alumnos", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Application.Run(new FormConsultasAlumnosViewer(cadenaConexion));
        }
    }
}
