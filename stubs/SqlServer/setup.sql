-- The MariaDB database and user that the tests and the example log in with through the SQL Server stand-in.
CREATE DATABASE IF NOT EXISTS icon;
CREATE USER IF NOT EXISTS 'icon'@'localhost' IDENTIFIED BY 'icon';
CREATE USER IF NOT EXISTS 'icon'@'%' IDENTIFIED BY 'icon';
GRANT ALL ON icon.* TO 'icon'@'localhost';
GRANT ALL ON icon.* TO 'icon'@'%';
-- SQL Server's SCOPE_IDENTITY(), which ExecuteInsertIdentity reads: MariaDB's last id of the caller's own insert.
CREATE FUNCTION IF NOT EXISTS icon.SCOPE_IDENTITY() RETURNS BIGINT NOT DETERMINISTIC RETURN LAST_INSERT_ID();
