-- PROC_T_CargoTraducao @p1 = IdCargo: deletes and rebuilds the T_CargoTraducao rows of that IdCargo (every IdCargo when @p1 is NULL) from CargoTraducao, one row per Idioma. A language without a translation gets the name in the first Idioma, else any name.
DELETE FROM T_CargoTraducao WHERE @p1 IS NULL OR IdCargo = @p1;
INSERT INTO T_CargoTraducao (IdCargo, IdIdioma, Nome)
SELECT e.Chave, i.Id,
    COALESCE(
        (SELECT t.Nome FROM CargoTraducao t WHERE t.IdCargo = e.Chave AND t.IdIdioma = i.Id ORDER BY t.Id DESC LIMIT 1),
        (SELECT t.Nome FROM CargoTraducao t WHERE t.IdCargo = e.Chave ORDER BY CASE WHEN t.IdIdioma = (SELECT MIN(Id) FROM Idioma) THEN 0 ELSE 1 END, t.Id LIMIT 1))
FROM (SELECT DISTINCT IdCargo AS Chave FROM CargoTraducao WHERE @p1 IS NULL OR IdCargo = @p1) e
CROSS JOIN Idioma i;
