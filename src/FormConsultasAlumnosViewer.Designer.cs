namespace ConsultasAlumnosViewer
{
    partial class FormConsultasAlumnosViewer
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelTITULO = new System.Windows.Forms.Label();
            this.btnConsultar = new System.Windows.Forms.Button();
            this.pgbEspera = new System.Windows.Forms.ProgressBar();
            this.dgvConsulta = new System.Windows.Forms.DataGridView();
            this.btnExportarExcel = new System.Windows.Forms.Button();
            this.labelTotalRegistros = new System.Windows.Forms.Label();
            this.panelTipo = new System.Windows.Forms.Panel();
            this.labelTipoConsulta = new System.Windows.Forms.Label();
            this.comboBoxPeriodoRevisado = new System.Windows.Forms.ComboBox();
            this.labelPeriodoRevisado = new System.Windows.Forms.Label();
            this.comboBoxTipoConsulta = new System.Windows.Forms.ComboBox();
            this.comboBoxTipoInscripcion = new System.Windows.Forms.ComboBox();
            this.labelTipoInscripcion = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dgvConsulta)).BeginInit();
            this.panelTipo.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelTITULO
            // 
            this.labelTITULO.AutoSize = true;
            this.labelTITULO.Font = new System.Drawing.Font("Arial", 26.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTITULO.Location = new System.Drawing.Point(324, 12);
            this.labelTITULO.Name = "labelTITULO";
            this.labelTITULO.Size = new System.Drawing.Size(384, 41);
            this.labelTITULO.TabIndex = 185;
            this.labelTITULO.Text = "Consultas de Alumnos";
            // 
            // btnConsultar
            // 
            this.btnConsultar.Location = new System.Drawing.Point(17, 177);
            this.btnConsultar.Name = "btnConsultar";
            this.btnConsultar.Size = new System.Drawing.Size(140, 30);
            this.btnConsultar.TabIndex = 197;
            this.btnConsultar.Text = "Consultar";
            this.btnConsultar.UseVisualStyleBackColor = true;
            // 
            // pgbEspera
            // 
            this.pgbEspera.Location = new System.Drawing.Point(163, 177);
            this.pgbEspera.MarqueeAnimationSpeed = 30;
            this.pgbEspera.Name = "pgbEspera";
            this.pgbEspera.Size = new System.Drawing.Size(694, 30);
            this.pgbEspera.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.pgbEspera.TabIndex = 198;
            this.pgbEspera.Visible = false;
            // 
            // dgvConsulta
            // 
            this.dgvConsulta.AllowUserToAddRows = false;
            this.dgvConsulta.AllowUserToDeleteRows = false;
            this.dgvConsulta.BackgroundColor = System.Drawing.Color.White;
            this.dgvConsulta.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvConsulta.Location = new System.Drawing.Point(17, 213);
            this.dgvConsulta.Name = "dgvConsulta";
            this.dgvConsulta.ReadOnly = true;
            this.dgvConsulta.ShowCellErrors = false;
            this.dgvConsulta.ShowEditingIcon = false;
            this.dgvConsulta.ShowRowErrors = false;
            this.dgvConsulta.Size = new System.Drawing.Size(986, 570);
            this.dgvConsulta.TabIndex = 194;
            this.dgvConsulta.TabStop = false;
            // 
            // btnExportarExcel
            // 
            this.btnExportarExcel.Location = new System.Drawing.Point(863, 177);
            this.btnExportarExcel.Name = "btnExportarExcel";
            this.btnExportarExcel.Size = new System.Drawing.Size(140, 30);
            this.btnExportarExcel.TabIndex = 196;
            this.btnExportarExcel.Text = "Exportar a excel";
            this.btnExportarExcel.UseVisualStyleBackColor = true;
            // 
            // labelTotalRegistros
            // 
            this.labelTotalRegistros.AutoSize = true;
            this.labelTotalRegistros.Location = new System.Drawing.Point(466, 183);
            this.labelTotalRegistros.Name = "labelTotalRegistros";
            this.labelTotalRegistros.Size = new System.Drawing.Size(92, 18);
            this.labelTotalRegistros.TabIndex = 200;
            this.labelTotalRegistros.Text = "Registros: 0";
            // 
            // panelTipo
            // 
            this.panelTipo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(227)))), ((int)(((byte)(255)))));
            this.panelTipo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelTipo.Controls.Add(this.labelTipoConsulta);
            this.panelTipo.Controls.Add(this.comboBoxPeriodoRevisado);
            this.panelTipo.Controls.Add(this.labelPeriodoRevisado);
            this.panelTipo.Controls.Add(this.comboBoxTipoConsulta);
            this.panelTipo.Controls.Add(this.comboBoxTipoInscripcion);
            this.panelTipo.Controls.Add(this.labelTipoInscripcion);
            this.panelTipo.Location = new System.Drawing.Point(154, 66);
            this.panelTipo.Name = "panelTipo";
            this.panelTipo.Size = new System.Drawing.Size(717, 91);
            this.panelTipo.TabIndex = 202;
            // 
            // labelTipoConsulta
            // 
            this.labelTipoConsulta.AutoSize = true;
            this.labelTipoConsulta.Location = new System.Drawing.Point(15, 19);
            this.labelTipoConsulta.Name = "labelTipoConsulta";
            this.labelTipoConsulta.Size = new System.Drawing.Size(125, 18);
            this.labelTipoConsulta.TabIndex = 191;
            this.labelTipoConsulta.Text = "Tipo de consulta:";
            // 
            // comboBoxPeriodoRevisado
            // 
            this.comboBoxPeriodoRevisado.BackColor = System.Drawing.Color.White;
            this.comboBoxPeriodoRevisado.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPeriodoRevisado.ForeColor = System.Drawing.Color.Black;
            this.comboBoxPeriodoRevisado.FormattingEnabled = true;
            this.comboBoxPeriodoRevisado.Location = new System.Drawing.Point(144, 48);
            this.comboBoxPeriodoRevisado.Name = "comboBoxPeriodoRevisado";
            this.comboBoxPeriodoRevisado.Size = new System.Drawing.Size(240, 26);
            this.comboBoxPeriodoRevisado.TabIndex = 186;
            this.comboBoxPeriodoRevisado.TabStop = false;
            // 
            // labelPeriodoRevisado
            // 
            this.labelPeriodoRevisado.AutoSize = true;
            this.labelPeriodoRevisado.Location = new System.Drawing.Point(8, 51);
            this.labelPeriodoRevisado.Name = "labelPeriodoRevisado";
            this.labelPeriodoRevisado.Size = new System.Drawing.Size(132, 18);
            this.labelPeriodoRevisado.TabIndex = 188;
            this.labelPeriodoRevisado.Text = "Periodo revisado:";
            // 
            // comboBoxTipoConsulta
            // 
            this.comboBoxTipoConsulta.BackColor = System.Drawing.Color.White;
            this.comboBoxTipoConsulta.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTipoConsulta.ForeColor = System.Drawing.Color.Black;
            this.comboBoxTipoConsulta.FormattingEnabled = true;
            this.comboBoxTipoConsulta.Location = new System.Drawing.Point(144, 16);
            this.comboBoxTipoConsulta.Name = "comboBoxTipoConsulta";
            this.comboBoxTipoConsulta.Size = new System.Drawing.Size(516, 26);
            this.comboBoxTipoConsulta.TabIndex = 189;
            this.comboBoxTipoConsulta.TabStop = false;
            // 
            // comboBoxTipoInscripcion
            // 
            this.comboBoxTipoInscripcion.BackColor = System.Drawing.Color.White;
            this.comboBoxTipoInscripcion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTipoInscripcion.ForeColor = System.Drawing.Color.Black;
            this.comboBoxTipoInscripcion.FormattingEnabled = true;
            this.comboBoxTipoInscripcion.Location = new System.Drawing.Point(540, 48);
            this.comboBoxTipoInscripcion.Name = "comboBoxTipoInscripcion";
            this.comboBoxTipoInscripcion.Size = new System.Drawing.Size(120, 26);
            this.comboBoxTipoInscripcion.TabIndex = 192;
            this.comboBoxTipoInscripcion.TabStop = false;
            this.comboBoxTipoInscripcion.Visible = false;
            // 
            // labelTipoInscripcion
            // 
            this.labelTipoInscripcion.AutoSize = true;
            this.labelTipoInscripcion.Location = new System.Drawing.Point(392, 51);
            this.labelTipoInscripcion.Name = "labelTipoInscripcion";
            this.labelTipoInscripcion.Size = new System.Drawing.Size(143, 18);
            this.labelTipoInscripcion.TabIndex = 193;
            this.labelTipoInscripcion.Text = "Tipo de inscripcion:";
            this.labelTipoInscripcion.Visible = false;
            // 
            // FormConsultasAlumnosViewer
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(207)))), ((int)(((byte)(213)))), ((int)(((byte)(234)))));
            this.ClientSize = new System.Drawing.Size(1024, 805);
            this.Controls.Add(this.panelTipo);
            this.Controls.Add(this.labelTotalRegistros);
            this.Controls.Add(this.pgbEspera);
            this.Controls.Add(this.btnConsultar);
            this.Controls.Add(this.btnExportarExcel);
            this.Controls.Add(this.dgvConsulta);
            this.Controls.Add(this.labelTITULO);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "FormConsultasAlumnosViewer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.dgvConsulta)).EndInit();
            this.panelTipo.ResumeLayout(false);
            this.panelTipo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelTITULO;
        private System.Windows.Forms.DataGridView dgvConsulta;
        private System.Windows.Forms.Button btnExportarExcel;
        private System.Windows.Forms.Button btnConsultar;
        private System.Windows.Forms.ProgressBar pgbEspera;
        private System.Windows.Forms.Label labelTotalRegistros;
        private System.Windows.Forms.Panel panelTipo;
        private System.Windows.Forms.Label labelTipoConsulta;
        private System.Windows.Forms.ComboBox comboBoxPeriodoRevisado;
        private System.Windows.Forms.Label labelPeriodoRevisado;
        private System.Windows.Forms.ComboBox comboBoxTipoConsulta;
        private System.Windows.Forms.ComboBox comboBoxTipoInscripcion;
        private System.Windows.Forms.Label labelTipoInscripcion;
    }
}
