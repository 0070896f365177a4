CREATE DATABASE OEM
GO
USE OEM
CREATE TABLE Targets (TargetName nvarchar(128) NOT NULL, Port int NOT NULL)
INSERT INTO Targets (TargetName, Port) VALUES ('db2.example.com', 1522), ('db1.example.com', 1521)
CREATE TABLE TargetCopy (TargetName nvarchar(128) NOT NULL, Port int NOT NULL)
GO
