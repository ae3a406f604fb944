-- Tables of the BETHADBA owner that 053's jobs read and write, with seed rows.
CREATE TABLE bethadba.geempre (
  codi_emp integer PRIMARY KEY,
  nome_emp varchar(150)
);
INSERT INTO bethadba.geempre (codi_emp, nome_emp) VALUES (1, 'EMPRESA MODELO LTDA'), (2, 'COMERCIO EXEMPLO SA');

-- Settings by key, section and user (setInicial/getInicial).
CREATE TABLE bethadba.geinicial (
  chave varchar(128) NOT NULL,
  secao varchar(128) NOT NULL,
  valor text,
  usuario varchar(128) NOT NULL DEFAULT '',
  PRIMARY KEY (chave, secao, usuario)
);
