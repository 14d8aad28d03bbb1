using System;
using System.Windows.Forms;

namespace ConsultasAlumnosViewer {
    internal static class Program {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment for dialogs, the clipboard and COM-based
        /// controls.
        /// </summary>
        [STAThread]
        private static void Main() {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Integrated Security means every query runs under the Windows account of the
            // logged-in user.
            string cadenaConexion = "Data Source=10.115.128.10;Initial Catalog=habitatbde;Integrated Security=true;";
            if (string.IsNullOrEmpty(cadenaConexion)) {
                MessageBox.Show("No se definio una cadena de conexion valida.", "Consultas de alumnos", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Application.Run(new FormConsultasAlumnosViewer(cadenaConexion));
        }
    }
}
