-- Staging database for the DDMI agent: the table and procedures DDMIAgent reads and calls.
-- Run once (the SQL Server stand-in runs it with --script DDMIStaging.sql).

CREATE DATABASE DDMIStaging;
GO
USE DDMIStaging;
GO

CREATE TABLE dbo.InventoryImportDate (
    InventoryFileName NVARCHAR(256) NOT NULL,
    InventoryDate DATETIME2 NOT NULL
);
GO

CREATE TABLE dbo.DDMIComputer (
    InventoryFileName NVARCHAR(256) NOT NULL,
    AssetTag NVARCHAR(256) NULL,
    ComputerName NVARCHAR(256) NULL,
    DomainQualifiedName NVARCHAR(100) NULL,
    DomainFlatName NVARCHAR(30) NULL,
    OperatingSystem NVARCHAR(128) NULL,
    ServicePack NVARCHAR(128) NULL,
    NumberOfProcessors INT NULL,
    ProcessorType NVARCHAR(256) NULL,
    MaxClockSpeed INT NULL,
    NumberOfCores INT NULL,
    NumberOfSockets INT NULL,
    TotalMemory BIGINT NULL,
    ChassisType NVARCHAR(128) NULL,
    NumberOfHardDrives INT NULL,
    TotalDiskSpace BIGINT NULL,
    NumberOfNetworkCards INT NULL,
    NumberOfDisplayAdapters INT NULL,
    Manufacturer NVARCHAR(128) NULL,
    ModelNo NVARCHAR(128) NULL,
    SerialNo NVARCHAR(100) NULL,
    LastLoggedOnUser NVARCHAR(64) NULL,
    InventoryDate NVARCHAR(256) NULL,
    IPAddresses NVARCHAR(256) NULL,
    MACAddresses NVARCHAR(256) NULL
);
GO

CREATE TABLE dbo.DDMIFileEvidence (
    InventoryFileName NVARCHAR(256) NOT NULL,
    Directory NVARCHAR(1000) NULL,
    Name NVARCHAR(256) NULL,
    Size BIGINT NULL,
    FileVersion NVARCHAR(100) NULL,
    ProductVersion NVARCHAR(100) NULL,
    ProductName NVARCHAR(100) NULL,
    Company NVARCHAR(100) NULL,
    Description NVARCHAR(100) NULL
);
GO

CREATE TABLE dbo.DDMIInstallerEvidence (
    InventoryFileName NVARCHAR(256) NOT NULL,
    DisplayName NVARCHAR(256) NULL,
    Version NVARCHAR(72) NULL,
    Publisher NVARCHAR(200) NULL,
    Evidence NVARCHAR(20) NULL
);
GO

-- Staging tables for one inventory file, filled by bulk copy on the same connection.
CREATE PROCEDURE dbo.DDMI_ImportSetup
AS
CREATE TABLE #FileInfo (
    Directory NVARCHAR(1000) NULL,
    Name NVARCHAR(256) NULL,
    Size BIGINT NULL,
    FileVersion NVARCHAR(100) NULL,
    ProductVersion NVARCHAR(100) NULL,
    ProductName NVARCHAR(100) NULL,
    Company NVARCHAR(100) NULL,
    Description NVARCHAR(100) NULL
);
CREATE TABLE #StagedInstallerEvidence (
    DisplayName NVARCHAR(256) NULL,
    Version NVARCHAR(72) NULL,
    Publisher NVARCHAR(200) NULL,
    Evidence NVARCHAR(20) NULL
);
GO

-- Replaces what an earlier import of the same file stored, moves the staged evidence over and
-- records the file's date, which the next run compares to skip unchanged files.
CREATE PROCEDURE dbo.ProcessDDMIInventory
    @AssetTag NVARCHAR(256),
    @ComputerName NVARCHAR(256),
    @DomainQualifiedName NVARCHAR(100),
    @DomainFlatName NVARCHAR(30),
    @OperatingSystem NVARCHAR(128),
    @ServicePack NVARCHAR(128),
    @NumberOfProcessors INT,
    @ProcessorType NVARCHAR(256),
    @MaxClockSpeed INT,
    @NumberOfCores INT,
    @NumberOfSockets INT,
    @TotalMemory BIGINT,
    @ChassisType NVARCHAR(128),
    @NumberOfHardDrives INT,
    @TotalDiskSpace BIGINT,
    @NumberOfNetworkCards INT,
    @NumberOfDisplayAdapters INT,
    @Manufacturer NVARCHAR(128),
    @ModelNo NVARCHAR(128),
    @SerialNo NVARCHAR(100),
    @LastLoggedOnUser NVARCHAR(64),
    @InventoryDate NVARCHAR(256),
    @InventoryFileName NVARCHAR(256),
    @InventoryFileDate DATETIME2,
    @IPAddresses NVARCHAR(256),
    @MACAddresses NVARCHAR(256)
AS
DELETE FROM dbo.DDMIFileEvidence WHERE InventoryFileName = @InventoryFileName;
DELETE FROM dbo.DDMIInstallerEvidence WHERE InventoryFileName = @InventoryFileName;
DELETE FROM dbo.DDMIComputer WHERE InventoryFileName = @InventoryFileName;
INSERT INTO dbo.DDMIComputer (InventoryFileName, AssetTag, ComputerName, DomainQualifiedName, DomainFlatName,
    OperatingSystem, ServicePack, NumberOfProcessors, ProcessorType, MaxClockSpeed, NumberOfCores, NumberOfSockets,
    TotalMemory, ChassisType, NumberOfHardDrives, TotalDiskSpace, NumberOfNetworkCards, NumberOfDisplayAdapters,
    Manufacturer, ModelNo, SerialNo, LastLoggedOnUser, InventoryDate, IPAddresses, MACAddresses)
VALUES (@InventoryFileName, @AssetTag, @ComputerName, @DomainQualifiedName, @DomainFlatName,
    @OperatingSystem, @ServicePack, @NumberOfProcessors, @ProcessorType, @MaxClockSpeed, @NumberOfCores, @NumberOfSockets,
    @TotalMemory, @ChassisType, @NumberOfHardDrives, @TotalDiskSpace, @NumberOfNetworkCards, @NumberOfDisplayAdapters,
    @Manufacturer, @ModelNo, @SerialNo, @LastLoggedOnUser, @InventoryDate, @IPAddresses, @MACAddresses);
INSERT INTO dbo.DDMIFileEvidence (InventoryFileName, Directory, Name, Size, FileVersion, ProductVersion, ProductName, Company, Description)
SELECT @InventoryFileName, Directory, Name, Size, FileVersion, ProductVersion, ProductName, Company, Description FROM #FileInfo;
INSERT INTO dbo.DDMIInstallerEvidence (InventoryFileName, DisplayName, Version, Publisher, Evidence)
SELECT @InventoryFileName, DisplayName, Version, Publisher, Evidence FROM #StagedInstallerEvidence;
DELETE FROM dbo.InventoryImportDate WHERE InventoryFileName = @InventoryFileName;
INSERT INTO dbo.InventoryImportDate (InventoryFileName, InventoryDate) VALUES (@InventoryFileName, @InventoryFileDate);
GO

CREATE PROCEDURE dbo.DDMI_ImportTeardown
AS
DROP TABLE #FileInfo;
DROP TABLE #StagedInstallerEvidence;
GO

-- Run once after all files: keeps one row of each set of identical file evidence rows.
CREATE PROCEDURE dbo.CleanUpDuplicateFileEvidence
AS
CREATE TABLE #DistinctFileEvidence (
    InventoryFileName NVARCHAR(256) NOT NULL,
    Directory NVARCHAR(1000) NULL,
    Name NVARCHAR(256) NULL,
    Size BIGINT NULL,
    FileVersion NVARCHAR(100) NULL,
    ProductVersion NVARCHAR(100) NULL,
    ProductName NVARCHAR(100) NULL,
    Company NVARCHAR(100) NULL,
    Description NVARCHAR(100) NULL
);
INSERT INTO #DistinctFileEvidence (InventoryFileName, Directory, Name, Size, FileVersion, ProductVersion, ProductName, Company, Description)
SELECT DISTINCT InventoryFileName, Directory, Name, Size, FileVersion, ProductVersion, ProductName, Company, Description FROM dbo.DDMIFileEvidence;
DELETE FROM dbo.DDMIFileEvidence;
INSERT INTO dbo.DDMIFileEvidence (InventoryFileName, Directory, Name, Size, FileVersion, ProductVersion, ProductName, Company, Description)
SELECT InventoryFileName, Directory, Name, Size, FileVersion, ProductVersion, ProductName, Company, Description FROM #DistinctFileEvidence;
DROP TABLE #DistinctFileEvidence;
GO
