-- The MariaDB database and user that the tests and the example log in with through the SQL Server stand-in.
CREATE DATABASE IF NOT EXISTS icon;
CREATE USER IF NOT EXISTS 'icon'@'localhost' IDENTIFIED BY 'icon';
CREATE USER IF NOT EXISTS 'icon'@'%' IDENTIFIED BY 'icon';
GRANT ALL ON icon.* TO 'icon'@'localhost';
GRANT ALL ON icon.* TO 'icon'@'%';
