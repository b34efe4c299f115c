CREATE DATABASE IF NOT EXISTS filesearcher;
CREATE USER IF NOT EXISTS 'filesearcher'@'localhost' IDENTIFIED BY 'filesearcher';
GRANT ALL PRIVILEGES ON filesearcher.* TO 'filesearcher'@'localhost';
USE filesearcher;

-- One shared record: the logo is updated in place, without a WHERE.
CREATE TABLE IF NOT EXISTS companyinfo (
    id INT PRIMARY KEY,
    logo LONGBLOB NULL,
    logo_name VARCHAR(255) NULL,
    logo_size INT NULL
);
INSERT IGNORE INTO companyinfo (id) VALUES (1);
