// Stand-in for SQL Server, which these machines lack. It listens on 127.0.0.1:1433 and speaks as
// much of the TDS 7.4 protocol as Mono's System.Data.SqlClient needs for ConsultasAlumnosViewer:
// PRELOGIN without encryption, LOGIN7, SQL batches and stored procedure calls with named
// parameters. Each request goes to the PostgreSQL database habitatbde (habitatbde.sql) through
// Npgsql, and its rows come back typed from the result's columns.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Threading;
using Npgsql;

namespace SqlServerStandIn
{
    public static class Program
    {
        // Latin1_General_CI_AS: LCID 0x0409, code page 1252, in which varchar parameters arrive.
        private static readonly byte[] Intercalacion = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly Encoding CodigoPagina1252 = Encoding.Latin1;
        private static NpgsqlDataSource _baseDatos;

        public static void Main()
        {
            _baseDatos = NpgsqlDataSource.Create("Host=127.0.0.1;Port=5432;Username=postgres;Database=habitatbde");
            TcpListener escucha = new TcpListener(IPAddress.Loopback, 1433);
            escucha.Start();
            while (true)
            {
                TcpClient cliente = escucha.AcceptTcpClient();
                new Thread(() => Atender(cliente)) { IsBackground = true }.Start();
            }
        }

        private static void Atender(TcpClient cliente)
        {
            using (cliente)
            using (NetworkStream red = cliente.GetStream())
            {
                try
                {
                    while (true)
                    {
                        byte tipo;
                        byte[] mensaje = LeerMensaje(red, out tipo);
                        MemoryStream respuesta = new MemoryStream();
                        BinaryWriter w = new BinaryWriter(respuesta);
                        switch (tipo)
                        {
                            case 0x12:
                                // VERSION 16.0, ENCRYPTION not supported, INSTOPT and MARS off.
                                w.Write(new byte[] { 0x00, 0, 21, 0, 6, 0x01, 0, 27, 0, 1, 0x02, 0, 28, 0, 1, 0x04, 0, 29, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 2, 0, 0 });
                                break;
                            case 0x10:
                                EscribirLogin(w);
                                break;
                            case 0x01:
                                int inicio = BitConverter.ToInt32(mensaje, 0);
                                // The batch text goes to PostgreSQL exactly as it arrives, so it
                                // must be PostgreSQL SQL, whereas SQL Server would run the same
                                // text as T-SQL.
                                Ejecutar(w, Encoding.Unicode.GetString(mensaje, inicio, mensaje.Length - inicio), null, false);
                                break;
                            case 0x03:
                                EjecutarProcedimiento(w, mensaje);
                                break;
                            default:
                                // Other packet types, such as an attention sent to cancel a
                                // running request, end the connection through the IOException that
                                // Atender catches, unlike SQL Server, which answers an attention
                                // with a DONE marked as acknowledging it.
                                throw new IOException("Tipo de paquete TDS no atendido: " + tipo);
                        }

                        Enviar(red, respuesta.ToArray());
                    }
                }
                catch (IOException)
                {
                    // The client closed the connection.
                }
            }
        }

        /// <summary>
        /// Joins the packets of one message until the one marked end of message.
        /// </summary>
        private static byte[] LeerMensaje(Stream red, out byte tipo)
        {
            MemoryStream mensaje = new MemoryStream();
            byte[] cabecera = new byte[8];
            do
            {
                red.ReadExactly(cabecera);
                byte[] datos = new byte[((cabecera[2] << 8) | cabecera[3]) - 8];
                red.ReadExactly(datos);
                mensaje.Write(datos);
            }
            while ((cabecera[1] & 0x01) == 0);

            tipo = cabecera[0];
            return mensaje.ToArray();
        }

        /// <summary>
        /// Sends a tabular response in packets of at most 4096 bytes, the size that the login sets.
        /// </summary>
        private static void Enviar(Stream red, byte[] datos)
        {
            int enviado = 0;
            byte numero = 1;
            do
            {
                int largo = Math.Min(4096 - 8, datos.Length - enviado);
                byte[] paquete = new byte[largo + 8];
                paquete[0] = 0x04;
                paquete[1] = (byte)(enviado + largo == datos.Length ? 0x01 : 0x00);
                paquete[2] = (byte)((largo + 8) >> 8);
                paquete[3] = (byte)(largo + 8);
                // Header bytes 4 and 5, the session id, stay zero here, while SQL Server puts the
                // connection's SPID there.
                paquete[6] = numero++;
                Array.Copy(datos, enviado, paquete, 8, largo);
                red.Write(paquete);
                enviado += largo;
            }
            while (enviado < datos.Length);
        }

        /// <summary>
        /// Accepts any login: database, collation and packet size, then LOGINACK for TDS 7.4.
        /// </summary>
        private static void EscribirLogin(BinaryWriter w)
        {
            // Reports habitatbde whatever database the login asked for, unlike SQL Server, which
            // switches to the requested database or refuses the login.
            EscribirCambioEntorno(w, 1, "habitatbde");
            w.Write((byte)0xE3);
            w.Write((ushort)8);
            w.Write((byte)7);
            w.Write((byte)Intercalacion.Length);
            w.Write(Intercalacion);
            w.Write((byte)0);
            EscribirCambioEntorno(w, 4, "4096");

            const string servidor = "SqlServerStandIn";
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + 1 + servidor.Length * 2 + 4));
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            EscribirTextoCorto(w, servidor);
            w.Write(new byte[] { 16, 0, 0, 0 });
            EscribirFin(w, 0xFD, 0, 0);
        }

        private static void EscribirCambioEntorno(BinaryWriter w, byte tipo, string valor)
        {
            w.Write((byte)0xE3);
            w.Write((ushort)(1 + 1 + valor.Length * 2 + 1));
            w.Write(tipo);
            EscribirTextoCorto(w, valor);
            w.Write((byte)0);
        }

        private static void EscribirTextoCorto(BinaryWriter w, string texto)
        {
            w.Write((byte)texto.Length);
            w.Write(Encoding.Unicode.GetBytes(texto));
        }

        private static void EscribirFin(BinaryWriter w, byte token, ushort estado, long filas)
        {
            w.Write(token);
            w.Write(estado);
            w.Write((ushort)0);
            w.Write(filas);
        }

        /// <summary>
        /// A stored procedure called by name becomes a call of the PostgreSQL function of that name,
        /// each parameter passed by its name without the '@'.
        /// </summary>
        private static void EjecutarProcedimiento(BinaryWriter w, byte[] m)
        {
            int p = BitConverter.ToInt32(m, 0);
            int largoNombre = BitConverter.ToUInt16(m, p);
            string nombre = Encoding.Unicode.GetString(m, p + 2, largoNombre * 2);
            p += 2 + largoNombre * 2 + 2;

            List<string> argumentos = new List<string>();
            List<object> valores = new List<object>();
            while (p < m.Length)
            {
                int largoParametro = m[p];
                argumentos.Add(Encoding.Unicode.GetString(m, p + 1, largoParametro * 2).TrimStart('@') + " => $" + (argumentos.Count + 1));
                p += 1 + largoParametro * 2 + 1;
                byte tipo = m[p];
                switch (tipo)
                {
                    case 0x26:
                        // int: maximum length, then 4 bytes, or length 0 for null.
                        valores.Add(m[p + 2] == 0 ? (object)DBNull.Value : BitConverter.ToInt32(m, p + 3));
                        p += 3 + m[p + 2];
                        break;
                    case 0xA7:
                    case 0xAF:
                        // varchar and char: maximum length, collation, then length (0xFFFF for null).
                        int largo = BitConverter.ToUInt16(m, p + 8);
                        valores.Add(largo == 0xFFFF ? (object)DBNull.Value : CodigoPagina1252.GetString(m, p + 10, largo));
                        p += 10 + (largo == 0xFFFF ? 0 : largo);
                        break;
                    default:
                        // A parameter of any other type, such as nvarchar, bit or datetime, ends
                        // the connection here, where SQL Server would accept it.
                        throw new IOException("Tipo de parametro no atendido: " + tipo);
                }
            }

            Ejecutar(w, "SELECT * FROM " + nombre + "(" + string.Join(", ", argumentos) + ")", valores, true);
        }

        private static void Ejecutar(BinaryWriter w, string sql, List<object> valores, bool procedimiento)
        {
            byte tokenFin = procedimiento ? (byte)0xFF : (byte)0xFD;
            long inicio = w.BaseStream.Position;
            try
            {
                using (NpgsqlCommand comando = _baseDatos.CreateCommand(sql))
                {
                    foreach (object valor in valores ?? new List<object>())
                    {
                        comando.Parameters.Add(new NpgsqlParameter { Value = valor });
                    }

                    using (NpgsqlDataReader lector = comando.ExecuteReader())
                    {
                        do
                        {
                            if (lector.FieldCount > 0)
                            {
                                EscribirResultado(w, lector, tokenFin);
                            }
                        }
                        while (lector.NextResult());
                    }
                }

                if (procedimiento)
                {
                    // The return status is always 0, whereas SQL Server sends the value the
                    // procedure returned; output parameter values are never sent back either.
                    w.Write((byte)0x79);
                    w.Write(0);
                }

                EscribirFin(w, procedimiento ? (byte)0xFE : (byte)0xFD, 0, 0);
            }
            catch (Exception ex) when (ex is NpgsqlException || ex is InvalidOperationException)
            {
                w.Flush();
                // Rows already written for this request are dropped, so a failed request sends
                // only the error, whereas SQL Server still sends result sets that completed before
                // the error.
                w.BaseStream.SetLength(inicio);
                w.BaseStream.Position = inicio;
                string mensaje = ex is PostgresException pg ? pg.MessageText : ex.Message;
                w.Write((byte)0xAA);
                w.Write((ushort)(4 + 1 + 1 + 2 + mensaje.Length * 2 + 1 + 1 + 4));
                // Every error goes out as number 50000, state 1 and class 16 with empty server and
                // procedure names, whereas SQL Server sends each error's own number, state and
                // severity.
                w.Write(50000);
                w.Write((byte)1);
                w.Write((byte)16);
                w.Write((ushort)mensaje.Length);
                w.Write(Encoding.Unicode.GetBytes(mensaje));
                w.Write((byte)0);
                w.Write((byte)0);
                w.Write(0);
                EscribirFin(w, procedimiento ? (byte)0xFE : (byte)0xFD, 0x02, 0);
            }
        }

        /// <summary>
        /// COLMETADATA, one ROW a row and a DONE with the count. Whole numbers go as int or bigint,
        /// numeric as decimal with the largest scale of its values, floating point as float, dates
        /// and times as datetime, booleans as bit and everything else as nvarchar.
        /// </summary>
        private static void EscribirResultado(BinaryWriter w, NpgsqlDataReader lector, byte tokenFin)
        {
            List<object[]> filas = new List<object[]>();
            while (lector.Read())
            {
                object[] fila = new object[lector.FieldCount];
                lector.GetValues(fila);
                filas.Add(fila);
            }

            byte[] tipos = new byte[lector.FieldCount];
            byte[] largos = new byte[lector.FieldCount];
            w.Write((byte)0x81);
            w.Write((ushort)lector.FieldCount);
            for (int c = 0; c < lector.FieldCount; c++)
            {
                Type tipo = lector.GetFieldType(c);
                w.Write(0u);
                w.Write((ushort)0x0001);
                if (tipo == typeof(short) || tipo == typeof(int) || tipo == typeof(long))
                {
                    tipos[c] = 0x26;
                    largos[c] = (byte)(tipo == typeof(long) ? 8 : 4);
                    w.Write(tipos[c]);
                    w.Write(largos[c]);
                }
                else if (tipo == typeof(decimal))
                {
                    tipos[c] = 0x6A;
                    foreach (object[] fila in filas)
                    {
                        if (fila[c] is decimal d)
                        {
                            largos[c] = Math.Max(largos[c], d.Scale);
                        }
                    }

                    w.Write(tipos[c]);
                    w.Write((byte)17);
                    w.Write((byte)38);
                    w.Write(largos[c]);
                }
                else
                {
                    tipos[c] = tipo == typeof(double) || tipo == typeof(float) ? (byte)0x6D : tipo == typeof(bool) ? (byte)0x68 : tipo == typeof(DateTime) ? (byte)0x6F : (byte)0xE7;
                    w.Write(tipos[c]);
                    if (tipos[c] == 0xE7)
                    {
                        w.Write((ushort)8000);
                        w.Write(Intercalacion);
                    }
                    else
                    {
                        w.Write((byte)(tipos[c] == 0x68 ? 1 : 8));
                    }
                }

                EscribirTextoCorto(w, lector.GetName(c));
            }

            foreach (object[] fila in filas)
            {
                w.Write((byte)0xD1);
                for (int c = 0; c < fila.Length; c++)
                {
                    EscribirValor(w, tipos[c], largos[c], fila[c]);
                }
            }

            EscribirFin(w, tokenFin, 0x11, filas.Count);
        }

        private static void EscribirValor(BinaryWriter w, byte tipo, byte largo, object valor)
        {
            if (valor is DBNull)
            {
                if (tipo == 0xE7)
                {
                    w.Write((ushort)0xFFFF);
                }
                else
                {
                    w.Write((byte)0);
                }

                return;
            }

            switch (tipo)
            {
                case 0x26:
                    w.Write(largo);
                    if (largo == 8)
                    {
                        w.Write(Convert.ToInt64(valor));
                    }
                    else
                    {
                        w.Write(Convert.ToInt32(valor));
                    }

                    break;
                case 0x6A:
                    // Sign byte, then the value times 10^scale as a 16-byte little-endian integer.
                    decimal numero = (decimal)valor;
                    byte[] entero = new BigInteger(Math.Abs(numero) * (decimal)Math.Pow(10, largo)).ToByteArray();
                    Array.Resize(ref entero, 16);
                    w.Write((byte)17);
                    w.Write((byte)(numero < 0 ? 0 : 1));
                    w.Write(entero);
                    break;
                case 0x6D:
                    w.Write((byte)8);
                    w.Write(Convert.ToDouble(valor));
                    break;
                case 0x68:
                    w.Write((byte)1);
                    w.Write((bool)valor);
                    break;
                case 0x6F:
                    // Days since 1900-01-01, then the time of day in 1/300 seconds.
                    DateTime fecha = (DateTime)valor;
                    w.Write((byte)8);
                    w.Write((fecha.Date - new DateTime(1900, 1, 1)).Days);
                    w.Write((int)Math.Round(fecha.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond));
                    break;
                default:
                    byte[] texto = Encoding.Unicode.GetBytes(Convert.ToString(valor, CultureInfo.InvariantCulture));
                    w.Write((ushort)texto.Length);
                    w.Write(texto);
                    break;
            }
        }
    }
}
