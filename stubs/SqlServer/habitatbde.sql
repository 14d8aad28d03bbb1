-- Stand-in for the SQL Server database habitatbde, in PostgreSQL, behind the SQL Server stand-in of
-- this folder. It is loaded afresh at each start by start.sh. Each stored procedure of the report
-- catalogue (src/Services/CatalogoConsultasService.cs) is a function of the same name, with the
-- parameters that ConsultaService sends.

-- What lets the program's T-SQL run unchanged.
CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);
CREATE FUNCTION getdate() RETURNS timestamp LANGUAGE sql AS 'SELECT localtimestamp(3)::timestamp';

CREATE TABLE CiclosEscolares (
    clave_ciclo_escolar varchar(9) NOT NULL,
    periodo char(2) NOT NULL,
    PRIMARY KEY (clave_ciclo_escolar, periodo)
);

-- Today's cycle and period, by the rule of stubs/Calcular_Ciclo_Periodo: August to December of Y is
-- S1 of "Y-(Y+1)", January to July is S2 of "(Y-1)-Y".
CREATE VIEW CicloActual AS
SELECT (anio - CASE WHEN mes >= 8 THEN 0 ELSE 1 END)::text || '-' || (anio + CASE WHEN mes >= 8 THEN 1 ELSE 0 END)::text AS clave_ciclo_escolar,
       CASE WHEN mes >= 8 THEN 'S1' ELSE 'S2' END AS periodo
FROM (SELECT extract(year FROM getdate())::int AS anio, extract(month FROM getdate())::int AS mes) AS hoy;

CREATE TABLE Alumnos (
    matricula varchar(10) PRIMARY KEY,
    nombre varchar(100) NOT NULL,
    carrera varchar(60) NOT NULL,
    semestre int NOT NULL
);

-- estatus is INSCRITO or PREINSCRITO; tipo_inscripcion is the Valor of the form's enrolment types.
CREATE TABLE Inscripciones (
    matricula varchar(10) NOT NULL REFERENCES Alumnos,
    clave_ciclo_escolar varchar(9) NOT NULL,
    periodo char(2) NOT NULL,
    estatus varchar(12) NOT NULL,
    tipo_inscripcion int NOT NULL,
    orden int NOT NULL,
    fecha_inscripcion timestamp NOT NULL,
    PRIMARY KEY (matricula, clave_ciclo_escolar, periodo)
);

-- A subject taken in a period; calificacion stays null while it is being taken.
CREATE TABLE MateriasCursadas (
    matricula varchar(10) NOT NULL REFERENCES Alumnos,
    clave_ciclo_escolar varchar(9) NOT NULL,
    periodo char(2) NOT NULL,
    materia varchar(60) NOT NULL,
    calificacion numeric(4, 1)
);

INSERT INTO CiclosEscolares VALUES
    ('2024-2025', 'S1'), ('2024-2025', 'S2'), ('2025-2026', 'S1'), ('2025-2026', 'S2'), ('2025-2026', 'VE');
-- Today's period, and the first period of the next cycle, already planned and still empty.
INSERT INTO CiclosEscolares SELECT * FROM CicloActual ON CONFLICT DO NOTHING;
INSERT INTO CiclosEscolares
SELECT split_part(clave_ciclo_escolar, '-', 2) || '-' || (split_part(clave_ciclo_escolar, '-', 2)::int + 1)::text, 'S1'
FROM CicloActual ON CONFLICT DO NOTHING;

INSERT INTO Alumnos VALUES
    ('A1001', 'Ana Lopez Garcia', 'Ingenieria en Sistemas', 5),
    ('A1002', 'Bruno Diaz Perez', 'Ingenieria en Sistemas', 1),
    ('A1003', 'Carla Ruiz Soto', 'Contaduria', 7),
    ('A1004', 'Diego Mora Leon', 'Contaduria', 1),
    ('A1005', 'Elena Vega Cruz', 'Derecho', 3),
    ('A1006', 'Fernando Rios Gil', 'Derecho', 5);

-- A past period, 2024-2025 S2, and today's.
INSERT INTO Inscripciones VALUES
    ('A1001', '2024-2025', 'S2', 'INSCRITO', 1, 1, '2025-01-06 09:15'),
    ('A1003', '2024-2025', 'S2', 'INSCRITO', 1, 2, '2025-01-06 10:40'),
    ('A1005', '2024-2025', 'S2', 'INSCRITO', 3, 3, '2025-01-20 12:05'),
    ('A1006', '2024-2025', 'S2', 'PREINSCRITO', 1, 4, '2025-01-07 08:30');
INSERT INTO Inscripciones
SELECT i.matricula, a.clave_ciclo_escolar, a.periodo, i.estatus, i.tipo, i.orden, getdate()::date - 40 + i.orden + interval '9 hours'
FROM CicloActual AS a, (VALUES
    ('A1001', 'INSCRITO', 1, 1),
    ('A1002', 'INSCRITO', 1, 2),
    ('A1003', 'INSCRITO', 2, 3),
    ('A1004', 'PREINSCRITO', 1, 4),
    ('A1005', 'INSCRITO', 4, 5),
    ('A1006', 'INSCRITO', 3, 6)) AS i (matricula, estatus, tipo, orden);

INSERT INTO MateriasCursadas VALUES
    ('A1001', '2024-2025', 'S2', 'Calculo Integral', 5.0),
    ('A1001', '2024-2025', 'S2', 'Programacion II', 9.5),
    ('A1003', '2024-2025', 'S2', 'Costos', 8.0),
    ('A1003', '2024-2025', 'S2', 'Auditoria I', 7.5),
    ('A1005', '2024-2025', 'S2', 'Derecho Civil I', 4.5),
    ('A1005', '2024-2025', 'S2', 'Derecho Romano', 8.5),
    ('A1006', '2024-2025', 'S2', 'Teoria del Estado', NULL);
INSERT INTO MateriasCursadas
SELECT m.matricula, a.clave_ciclo_escolar, a.periodo, m.materia, NULL
FROM CicloActual AS a, (VALUES
    ('A1001', 'Calculo Integral'), ('A1001', 'Bases de Datos'), ('A1001', 'Redes'),
    ('A1002', 'Algebra'), ('A1002', 'Programacion I'),
    ('A1003', 'Finanzas'), ('A1003', 'Auditoria II'),
    ('A1004', 'Contabilidad I'),
    ('A1005', 'Derecho Civil I'), ('A1005', 'Derecho Penal'),
    ('A1006', 'Teoria del Estado'), ('A1006', 'Derecho Civil II')) AS m (matricula, materia);

CREATE FUNCTION SIAE_CA_Inscritos_con_lista_de_materias_inscritas(clavecicloescolar text, periodo text)
RETURNS TABLE ("Matricula" varchar, "Nombre" varchar, "Carrera" varchar, "Materia" varchar)
LANGUAGE sql AS $$
    SELECT a.matricula, a.nombre, a.carrera, m.materia
    FROM Inscripciones AS i
    JOIN Alumnos AS a ON a.matricula = i.matricula
    JOIN MateriasCursadas AS m ON m.matricula = i.matricula AND m.clave_ciclo_escolar = i.clave_ciclo_escolar AND m.periodo = i.periodo
    WHERE i.clave_ciclo_escolar = $1 AND i.periodo = $2 AND i.estatus = 'INSCRITO'
    ORDER BY a.matricula, m.materia
$$;

CREATE FUNCTION SIAE_CA_inscritos_con_totla_de_materias_preinscritas_e_inscritas(clavecicloescolar text, periodo text)
RETURNS TABLE ("Matricula" varchar, "Nombre" varchar, "Estatus" varchar, "Materias" bigint)
LANGUAGE sql AS $$
    SELECT a.matricula, a.nombre, i.estatus, count(m.materia)
    FROM Inscripciones AS i
    JOIN Alumnos AS a ON a.matricula = i.matricula
    LEFT JOIN MateriasCursadas AS m ON m.matricula = i.matricula AND m.clave_ciclo_escolar = i.clave_ciclo_escolar AND m.periodo = i.periodo
    WHERE i.clave_ciclo_escolar = $1 AND i.periodo = $2
    GROUP BY a.matricula, a.nombre, i.estatus
    ORDER BY a.matricula
$$;

CREATE FUNCTION SIAE_CA_preinscritos_con_lista_de_materias_inscritas(clavecicloescolar text, periodo text)
RETURNS TABLE ("Matricula" varchar, "Nombre" varchar, "Carrera" varchar, "Materias" bigint)
LANGUAGE sql AS $$
    SELECT a.matricula, a.nombre, a.carrera, count(m.materia)
    FROM Inscripciones AS i
    JOIN Alumnos AS a ON a.matricula = i.matricula
    LEFT JOIN MateriasCursadas AS m ON m.matricula = i.matricula AND m.clave_ciclo_escolar = i.clave_ciclo_escolar AND m.periodo = i.periodo
    WHERE i.clave_ciclo_escolar = $1 AND i.periodo = $2 AND i.estatus = 'PREINSCRITO'
    GROUP BY a.matricula, a.nombre, a.carrera
    ORDER BY a.matricula
$$;

-- No parameters: the students enrolled in today's period, with every grade they have.
CREATE FUNCTION SIAE_CA_inscritos_con_kardex()
RETURNS TABLE ("Matricula" varchar, "Nombre" varchar, "Ciclo" varchar, "Periodo" char(2), "Materia" varchar, "Calificacion" numeric)
LANGUAGE sql AS $$
    SELECT a.matricula, a.nombre, m.clave_ciclo_escolar, m.periodo, m.materia, m.calificacion
    FROM CicloActual AS c
    JOIN Inscripciones AS i ON i.clave_ciclo_escolar = c.clave_ciclo_escolar AND i.periodo = c.periodo AND i.estatus = 'INSCRITO'
    JOIN Alumnos AS a ON a.matricula = i.matricula
    JOIN MateriasCursadas AS m ON m.matricula = i.matricula AND m.calificacion IS NOT NULL
    ORDER BY a.matricula, m.clave_ciclo_escolar, m.periodo, m.materia
$$;

-- Failed subjects (below 6) of the students enrolled in the period.
CREATE FUNCTION SIAE_CA_inscritos_con_materias_pendientes(clavecicloescolar text, periodo text)
RETURNS TABLE ("Matricula" varchar, "Nombre" varchar, "Materia" varchar, "Calificacion" numeric, "Ciclo" varchar, "Periodo" char(2))
LANGUAGE sql AS $$
    SELECT a.matricula, a.nombre, m.materia, m.calificacion, m.clave_ciclo_escolar, m.periodo
    FROM Inscripciones AS i
    JOIN Alumnos AS a ON a.matricula = i.matricula
    JOIN MateriasCursadas AS m ON m.matricula = i.matricula AND m.calificacion < 6
    WHERE i.clave_ciclo_escolar = $1 AND i.periodo = $2 AND i.estatus = 'INSCRITO'
    ORDER BY a.matricula, m.materia
$$;

CREATE FUNCTION SIAE_CA_orden_de_inscripcion(clavecicloescolar text, periodo text, tipoinscripcion int)
RETURNS TABLE ("Orden" int, "Matricula" varchar, "Nombre" varchar, "Fecha de inscripcion" timestamp)
LANGUAGE sql AS $$
    SELECT i.orden, a.matricula, a.nombre, i.fecha_inscripcion
    FROM Inscripciones AS i
    JOIN Alumnos AS a ON a.matricula = i.matricula
    WHERE i.clave_ciclo_escolar = $1 AND i.periodo = $2 AND i.tipo_inscripcion = $3 AND i.estatus = 'INSCRITO'
    ORDER BY i.orden
$$;

-- Promedio is null for a student with no grades yet; Regular is false with any failed subject.
CREATE FUNCTION SIAE_CA_inscritos_con_datos_academicos(clavecicloescolar text, periodo text)
RETURNS TABLE ("Matricula" varchar, "Nombre" varchar, "Carrera" varchar, "Semestre" int, "Promedio" numeric, "Regular" boolean)
LANGUAGE sql AS $$
    SELECT a.matricula, a.nombre, a.carrera, a.semestre, round(avg(m.calificacion), 2), coalesce(bool_and(m.calificacion >= 6), true)
    FROM Inscripciones AS i
    JOIN Alumnos AS a ON a.matricula = i.matricula
    LEFT JOIN MateriasCursadas AS m ON m.matricula = i.matricula AND m.calificacion IS NOT NULL
    WHERE i.clave_ciclo_escolar = $1 AND i.periodo = $2 AND i.estatus = 'INSCRITO'
    GROUP BY a.matricula, a.nombre, a.carrera, a.semestre
    ORDER BY a.matricula
$$;
