-- Data for the example on the SQL Server stand-in: the BRIVIREN catalog (FNMP) with a tenant licence
-- and the rows Queries/Devices.txt selects; the intermediate catalog with the export's bookkeeping tables.
CREATE DATABASE FNMP
GO
CREATE DATABASE Intermediate
GO
USE FNMP
CREATE TABLE WelrotecLicense (TenantUID int NOT NULL, License nvarchar(max) NOT NULL)
INSERT INTO WelrotecLicense (TenantUID, License) VALUES (0, 'bGljZW5jZSBmaWxl')
CREATE TABLE Devices (ComputerName nvarchar(64) NOT NULL, LastInventoryDate datetime NULL)
INSERT INTO Devices (ComputerName, LastInventoryDate) VALUES ('HOST-A', '2024-03-05 14:07:09')
GO
USE Intermediate
CREATE TABLE ImportTypes (ImportTypeId int NOT NULL, ImportTypeDesc nvarchar(64) NOT NULL)
INSERT INTO ImportTypes (ImportTypeId, ImportTypeDesc) VALUES (1, 'Devices')
CREATE TABLE importlog (ImportTypeId int NOT NULL, ImportDate datetime NOT NULL)
CREATE TABLE ExportedDevices (ComputerName nvarchar(64) NOT NULL, LastInventoryDate datetime NULL, ViewId int NULL)
GO
