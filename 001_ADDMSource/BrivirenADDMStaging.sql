-- Schema of the staging database that 001 loads (Initial Catalog of BrivirenADDMSettings.xml): the
-- configuration table, the procedure 001 records its state and row counts with, and one table per
-- mapping of the shipped settings file, columns in the order of the mapping. Run with sqlcmd -i.
IF NOT EXISTS (SELECT * FROM sys.databases WHERE name = 'ADDMStaging')
	CREATE DATABASE ADDMStaging
GO
USE ADDMStaging
GO

IF OBJECT_ID('dbo.ADDMStagingDatabaseConfiguration') IS NOT NULL
	DROP TABLE dbo.ADDMStagingDatabaseConfiguration
GO
CREATE TABLE dbo.ADDMStagingDatabaseConfiguration
(
	Property nvarchar(32) NOT NULL PRIMARY KEY,
	Value nvarchar(256) NOT NULL,
	Created datetime NOT NULL DEFAULT (getdate()),
	LastUpdate datetime NOT NULL DEFAULT (getdate())
)
GO

IF OBJECT_ID('dbo.SetADDMStagingDatabaseConfiguration') IS NOT NULL
	DROP PROCEDURE dbo.SetADDMStagingDatabaseConfiguration
GO
CREATE PROCEDURE dbo.SetADDMStagingDatabaseConfiguration
	@Property nvarchar(32),
	@Value nvarchar(256)
AS
BEGIN
	IF NOT EXISTS (SELECT * FROM dbo.ADDMStagingDatabaseConfiguration WHERE Property = @Property)
		INSERT INTO dbo.ADDMStagingDatabaseConfiguration (Property, Value) VALUES (@Property, @Value)
	ELSE
		UPDATE dbo.ADDMStagingDatabaseConfiguration SET Value = @Value, LastUpdate = getdate() WHERE Property = @Property
END
GO

IF OBJECT_ID('dbo.ADDMHost') IS NOT NULL
	DROP TABLE dbo.ADDMHost
GO
CREATE TABLE dbo.ADDMHost
(
	HostKey nvarchar(100),
	Name nvarchar(255),
	OperatingSystem nvarchar(255),
	Memory bigint,
	LastScanned datetime
)
GO

IF OBJECT_ID('dbo.ADDMSoftwareInstance') IS NOT NULL
	DROP TABLE dbo.ADDMSoftwareInstance
GO
CREATE TABLE dbo.ADDMSoftwareInstance
(
	HostKey nvarchar(100),
	Type nvarchar(255),
	Version nvarchar(100),
	ProductVersion nvarchar(100)
)
GO
