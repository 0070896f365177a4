CREATE DATABASE FNMP
GO
CREATE DATABASE Intermediate
GO
USE FNMP
CREATE TABLE WelrotecLicense (TenantUID int NOT NULL, License nvarchar(max) NOT NULL)
INSERT INTO WelrotecLicense (TenantUID, License) VALUES (0, 'bGljZW5jZSBmaWxl')
CREATE TABLE Devices (ComputerName nvarchar(64) NOT NULL, LastInventoryDate datetime NULL)
INSERT INTO Devices (ComputerName, LastInventoryDate) VALUES ('HOST-B', '2024-03-06 08:00:00'), ('HOST-A', '2024-03-05 14:07:09')
GO
USE Intermediate
CREATE TABLE ExportedDevices (ComputerName nvarchar(64) NOT NULL, LastInventoryDate datetime NULL)
INSERT INTO ExportedDevices (ComputerName, LastInventoryDate) VALUES ('HOST-OLD', NULL)
CREATE TABLE CopiedDevices (ComputerName nvarchar(64) NOT NULL, LastInventoryDate datetime NULL)
GO
