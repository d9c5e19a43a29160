-- Database metdab2: the tables, keys and seed rows the database library (BoMetDac, DaMetDac, DaSC) reads and
-- writes. Run once against a SQL Server (e.g. sqlcmd -i metdab2.sql). The collation must be case-insensitive: the code
-- spells table and column names in mixed case. Constraint names are fixed; DaLocation switches
-- FK_LocationNode_LocationNode1 off and on by name. No triggers: the code reads new ids with @@IDENTITY.
CREATE DATABASE metdab2 COLLATE Latin1_General_CI_AS;
GO
USE metdab2;
GO

CREATE TABLE device (
  Id int IDENTITY(1,1) NOT NULL,
  [Name] nvarchar(100) NOT NULL DEFAULT '',
  SerNumber nvarchar(50) NOT NULL DEFAULT '',
  MeasPlace nvarchar(200) NOT NULL DEFAULT '',
  Medium nvarchar(20) NOT NULL DEFAULT '',
  ComPort nvarchar(20) NOT NULL DEFAULT '',
  PhoneNumber nvarchar(50) NOT NULL DEFAULT '',
  Speed nvarchar(20) NOT NULL DEFAULT '',
  IpNumber nvarchar(50) NOT NULL DEFAULT '',
  PortNumber int NOT NULL DEFAULT 0,
  Protocol int NOT NULL DEFAULT 0,
  Manufacturer int NULL,
  Erased bit NOT NULL DEFAULT 0,
  CONSTRAINT PK_device PRIMARY KEY (Id)
);

CREATE TABLE configurations (
  configId bigint IDENTITY(1,1) NOT NULL,
  deviceId int NOT NULL,
  configTime datetime NOT NULL,
  installTime datetime NOT NULL,
  configData nvarchar(max) NOT NULL,
  CONSTRAINT PK_configurations PRIMARY KEY (configId)
);

CREATE TABLE dataBlock (
  Id int IDENTITY(1,1) NOT NULL,
  ChCode nvarchar(20) NULL,
  DeviceId int NOT NULL,
  StartTime datetime NOT NULL,
  SampleRateSeconds int NOT NULL,
  NoOfVals int NOT NULL,
  DoublePrecision bit NOT NULL DEFAULT 0,
  Data varbinary(max) NULL,
  CONSTRAINT PK_dataBlock PRIMARY KEY (Id)
);

CREATE TABLE emailSettings (
  enabled bit NOT NULL DEFAULT 0,
  smtp_server nvarchar(200) NOT NULL DEFAULT '',
  smtp_port int NOT NULL DEFAULT 25,
  smtp_user nvarchar(200) NOT NULL DEFAULT '',
  smtp_psswd nvarchar(200) NOT NULL DEFAULT ''
);

CREATE TABLE emailAddresses (
  emailAddress nvarchar(200) NOT NULL,
  eventTypes nvarchar(1000) NOT NULL DEFAULT ''
);

CREATE TABLE emailNotifications (
  id bigint IDENTITY(1,1) NOT NULL,
  notificationType int NOT NULL,
  emailAddress nvarchar(200) NOT NULL,
  deviceId int NULL,
  eventId bigint NULL,
  xtraEventTime datetime NOT NULL,
  insertDate datetime NOT NULL,
  status int NOT NULL DEFAULT 0,
  CONSTRAINT PK_emailNotifications PRIMARY KEY (id)
);

CREATE TABLE errorLog (
  deviceId int NOT NULL,
  schemaId int NOT NULL,
  [time] datetime NOT NULL,
  errorType int NOT NULL,
  giveUp bit NOT NULL DEFAULT 0
);

CREATE TABLE events (
  Id bigint IDENTITY(1,1) NOT NULL,
  devid int NOT NULL,
  EvNo nvarchar(20) NOT NULL,
  [DateTime] datetime NOT NULL,
  Ms nvarchar(10) NULL,
  f0 real NULL, f1 real NULL, f2 real NULL, f3 real NULL, f4 real NULL,
  f5 real NULL, f6 real NULL, f7 real NULL, f8 real NULL, f9 real NULL,
  s0 nvarchar(20) NULL,
  s1 nvarchar(20) NULL,
  s2 nvarchar(20) NULL,
  Comment nvarchar(max) NULL,
  Code nvarchar(100) NULL,
  CONSTRAINT PK_events PRIMARY KEY (Id)
);

CREATE TABLE eventDataHeader (
  id bigint IDENTITY(1,1) NOT NULL,
  evId bigint NOT NULL,
  dataType nvarchar(20) NOT NULL,
  [dataLength] nvarchar(20) NOT NULL,
  nrOfChannels nvarchar(20) NOT NULL,
  preTrigTime nvarchar(20) NOT NULL,
  postTrigTime nvarchar(20) NOT NULL,
  sampleRate nvarchar(20) NOT NULL,
  CONSTRAINT PK_eventDataHeader PRIMARY KEY (id),
  CONSTRAINT FK_eventDataHeader_events FOREIGN KEY (evId) REFERENCES events (Id) ON DELETE CASCADE
);

CREATE TABLE eventChSampleData (
  evDataHeaderId bigint NOT NULL,
  channelData varbinary(max) NULL,
  CONSTRAINT FK_eventChSampleData_eventDataHeader FOREIGN KEY (evDataHeaderId) REFERENCES eventDataHeader (id) ON DELETE CASCADE
);

CREATE TABLE eventReportData (
  evDataHeaderId bigint NOT NULL,
  reportData nvarchar(max) NULL,
  CONSTRAINT FK_eventReportData_eventDataHeader FOREIGN KEY (evDataHeaderId) REFERENCES eventDataHeader (id) ON DELETE CASCADE
);

CREATE TABLE recordedDataHeader (
  id bigint IDENTITY(1,1) NOT NULL,
  devid int NOT NULL,
  recordedDataid nvarchar(20) NOT NULL,
  descriptionbyte nvarchar(20) NOT NULL,
  [dataLength] nvarchar(20) NOT NULL,
  chNumber nvarchar(10) NOT NULL,
  chDescription nvarchar(200) NOT NULL DEFAULT '',
  sampleRate nvarchar(20) NOT NULL,
  [dateTime] datetime NOT NULL,
  insertDateTime datetime NOT NULL DEFAULT GETDATE(),
  data varbinary(max) NULL,
  CONSTRAINT PK_recordedDataHeader PRIMARY KEY (id)
);

CREATE TABLE LocationNode (
  NodeId bigint NOT NULL,
  ParentId bigint NULL,
  [Name] nvarchar(200) NOT NULL DEFAULT '',
  NodeType int NOT NULL DEFAULT 1,
  SynchronizeTime bit NOT NULL DEFAULT 0,
  Info nvarchar(200) NOT NULL DEFAULT '',
  MapLat float NULL,
  MapLng float NULL,
  Unom float NULL,
  EarthConnectionInfo nvarchar(max) NOT NULL DEFAULT '',
  ShortCircuitInfo nvarchar(max) NOT NULL DEFAULT '',
  CableInfo nvarchar(max) NOT NULL DEFAULT '',
  ClimateInfo nvarchar(max) NOT NULL DEFAULT '',
  CustomerInfo nvarchar(max) NOT NULL DEFAULT '',
  ComponentAgeInfo nvarchar(max) NOT NULL DEFAULT '',
  CustomerComplaintsInfo nvarchar(max) NOT NULL DEFAULT '',
  DistributedProductionInfo nvarchar(max) NOT NULL DEFAULT '',
  CONSTRAINT PK_LocationNode PRIMARY KEY (NodeId),
  CONSTRAINT FK_LocationNode_LocationNode1 FOREIGN KEY (ParentId) REFERENCES LocationNode (NodeId)
);

-- Install history. No key to LocationNode: BoLocMwd deletes nodes before it rewrites these rows.
CREATE TABLE LocationDevice (
  LocationId bigint NOT NULL,
  DeviceInstallTime datetime NOT NULL,
  DeviceId int NULL,
  Comment nvarchar(max) NULL,
  CONSTRAINT PK_LocationDevice PRIMARY KEY (LocationId, DeviceInstallTime)
);

CREATE TABLE [schema] (
  Id int IDENTITY(1,1) NOT NULL,
  [Name] nvarchar(100) NOT NULL DEFAULT '',
  StartDate datetime NULL,
  CollectPeriod int NOT NULL DEFAULT 0,
  EraseData int NOT NULL DEFAULT 0,
  ReqMedMinMax bit NOT NULL DEFAULT 0,
  ReqHarmonics bit NOT NULL DEFAULT 0,
  ReqFreq bit NOT NULL DEFAULT 0,
  ReqEnergy bit NOT NULL DEFAULT 0,
  AllExceptEnergy bit NOT NULL DEFAULT 0,
  Erased bit NOT NULL DEFAULT 0,
  CONSTRAINT PK_schema PRIMARY KEY (Id)
);

-- Jobs: one row per measurement point and schema.
CREATE TABLE locationSchema (
  NodeId bigint NOT NULL,
  SchemaId int NOT NULL,
  StoreSuccess datetime NULL,
  GiveUp datetime NULL,
  EarliestEndPoint datetime NULL,
  ExtraStartDate datetime NULL,
  Enqueued bit NOT NULL DEFAULT 0,
  collectSuccess datetime NULL,
  CONSTRAINT PK_locationSchema PRIMARY KEY (NodeId, SchemaId)
);

-- Meter jobs of the older layout, read only to migrate them to locationSchema.
CREATE TABLE deviceSchema (
  deviceid int NOT NULL,
  SchemaId int NOT NULL,
  SynchronizeTime bit NOT NULL DEFAULT 0,
  ExtraStartDate datetime NULL,
  EarliestEndPoint datetime NULL,
  StoreSuccess datetime NULL,
  GiveUp datetime NULL,
  CONSTRAINT PK_deviceSchema PRIMARY KEY (deviceid, SchemaId)
);

CREATE TABLE MetExSettings (
  [Type] int NOT NULL,
  Enabled bit NOT NULL DEFAULT 0,
  InputPath nvarchar(400) NOT NULL DEFAULT '',
  OutputPath nvarchar(400) NOT NULL DEFAULT '',
  StartTime datetime NOT NULL DEFAULT '2000-01-01',
  IntervalMinutes int NOT NULL DEFAULT 60,
  Slask nvarchar(max) NOT NULL DEFAULT '',
  CONSTRAINT PK_MetExSettings PRIMARY KEY ([Type])
);

CREATE TABLE MetExDevice (
  DeviceId int NOT NULL,
  MetExType int NOT NULL,
  NextStartPoint datetime NOT NULL,
  Info nvarchar(max) NOT NULL DEFAULT ''
);

CREATE TABLE MetExLocation (
  LocationId bigint NOT NULL,
  MetExType int NOT NULL,
  NextStartPoint datetime NOT NULL,
  Info nvarchar(max) NOT NULL DEFAULT ''
);

CREATE TABLE [Parameters] (
  MetdacTcpIpAddress nvarchar(50) NOT NULL DEFAULT '127.0.0.1',
  MetDacTcpIpPort int NOT NULL DEFAULT 6001,
  MetDacUdpAddress nvarchar(50) NOT NULL DEFAULT '127.0.0.1',
  MetDacUdpPort int NOT NULL DEFAULT 6000,
  IgnoreList nvarchar(max) NOT NULL DEFAULT '',
  LogAndDownloadPath nvarchar(400) NOT NULL DEFAULT '',
  LogVerbosity int NOT NULL DEFAULT 2,
  MaxNoOfProcessThreads int NOT NULL DEFAULT 1,
  NoOfConnectionAttempts int NOT NULL DEFAULT 3,
  SleepTimeBetweenGettingJobs int NOT NULL DEFAULT 60,
  SleepTimeOnFailedConnection int NOT NULL DEFAULT 60,
  DaysBeforeArchive int NOT NULL DEFAULT 0,
  DaysBeforeDeleteDownloads int NOT NULL DEFAULT 0
);

CREATE TABLE StoredValues (
  DeviceId int NOT NULL,
  StoreType int NOT NULL,
  Value1 float NULL, Value2 float NULL, Value3 float NULL,
  Time1 datetime NULL, Time2 datetime NULL, Time3 datetime NULL,
  CONSTRAINT PK_StoredValues PRIMARY KEY (DeviceId, StoreType)
);

CREATE TABLE TimeStampedValues (
  TimeStampedValuesId bigint IDENTITY(1,1) NOT NULL,
  DeviceId int NOT NULL,
  StoreType int NOT NULL,
  Value1 float NULL, Value2 float NULL, Value3 float NULL,
  Time1 datetime NULL, Time2 datetime NULL, Time3 datetime NULL,
  CONSTRAINT PK_TimeStampedValues PRIMARY KEY (TimeStampedValuesId)
);

CREATE TABLE [user] (
  userid int IDENTITY(1,1) NOT NULL,
  username nvarchar(100) NOT NULL,
  psswd nvarchar(100) NOT NULL DEFAULT '',
  CONSTRAINT PK_user PRIMARY KEY (userid)
);

-- DaUser.SetAll deletes only from [user]; the links go with it.
CREATE TABLE userDevice (
  userid int NOT NULL,
  deviceId int NOT NULL,
  CONSTRAINT FK_userDevice_user FOREIGN KEY (userid) REFERENCES [user] (userid) ON DELETE CASCADE
);

-- Statistics per meter serial: value and time pairs, 0 and 1800-01-01 when not yet set.
CREATE TABLE CalrevelData (
  Id nvarchar(10) NOT NULL,
  UL1max float NOT NULL DEFAULT 0, UL1maxDate datetime NOT NULL DEFAULT '1800-01-01',
  UL1min float NOT NULL DEFAULT 0, UL1minDate datetime NOT NULL DEFAULT '1800-01-01',
  UL2max float NOT NULL DEFAULT 0, UL2maxDate datetime NOT NULL DEFAULT '1800-01-01',
  UL2min float NOT NULL DEFAULT 0, UL2minDate datetime NOT NULL DEFAULT '1800-01-01',
  UL3max float NOT NULL DEFAULT 0, UL3maxDate datetime NOT NULL DEFAULT '1800-01-01',
  UL3min float NOT NULL DEFAULT 0, UL3minDate datetime NOT NULL DEFAULT '1800-01-01',
  IL1max float NOT NULL DEFAULT 0, IL1maxDate datetime NOT NULL DEFAULT '1800-01-01',
  IL1min float NOT NULL DEFAULT 0, IL1minDate datetime NOT NULL DEFAULT '1800-01-01',
  IL2max float NOT NULL DEFAULT 0, IL2maxDate datetime NOT NULL DEFAULT '1800-01-01',
  IL2min float NOT NULL DEFAULT 0, IL2minDate datetime NOT NULL DEFAULT '1800-01-01',
  IL3max float NOT NULL DEFAULT 0, IL3maxDate datetime NOT NULL DEFAULT '1800-01-01',
  IL3min float NOT NULL DEFAULT 0, IL3minDate datetime NOT NULL DEFAULT '1800-01-01',
  IATHmax float NOT NULL DEFAULT 0, IATHmaxDate datetime NOT NULL DEFAULT '1800-01-01',
  Pmax float NOT NULL DEFAULT 0, PmaxDate datetime NOT NULL DEFAULT '1800-01-01',
  Pmin float NOT NULL DEFAULT 0, PminDate datetime NOT NULL DEFAULT '1800-01-01',
  Qmax float NOT NULL DEFAULT 0, QmaxDate datetime NOT NULL DEFAULT '1800-01-01',
  Qmin float NOT NULL DEFAULT 0, QminDate datetime NOT NULL DEFAULT '1800-01-01',
  Smax float NOT NULL DEFAULT 0, SmaxDate datetime NOT NULL DEFAULT '1800-01-01',
  Smin float NOT NULL DEFAULT 0, SminDate datetime NOT NULL DEFAULT '1800-01-01',
  CosfiL1max float NOT NULL DEFAULT 0, CosfiL1maxDate datetime NOT NULL DEFAULT '1800-01-01',
  CosfiL1min float NOT NULL DEFAULT 0, CosfiL1minDate datetime NOT NULL DEFAULT '1800-01-01',
  CosfiL2max float NOT NULL DEFAULT 0, CosfiL2maxDate datetime NOT NULL DEFAULT '1800-01-01',
  CosfiL2min float NOT NULL DEFAULT 0, CosfiL2minDate datetime NOT NULL DEFAULT '1800-01-01',
  CosfiL3max float NOT NULL DEFAULT 0, CosfiL3maxDate datetime NOT NULL DEFAULT '1800-01-01',
  CosfiL3min float NOT NULL DEFAULT 0, CosfiL3minDate datetime NOT NULL DEFAULT '1800-01-01',
  Energy float NOT NULL DEFAULT 0, EnergyDate datetime NOT NULL DEFAULT '1800-01-01',
  Reports int NOT NULL DEFAULT 0, ReportLastDate datetime NOT NULL DEFAULT '1800-01-01',
  CONSTRAINT PK_CalrevelData PRIMARY KEY (Id)
);

CREATE TABLE CalrevelEnergyData (
  Serial nvarchar(20) NOT NULL,
  [Day] datetime NOT NULL,
  H1 float NULL, H2 float NULL, H3 float NULL, H4 float NULL, H5 float NULL, H6 float NULL,
  H7 float NULL, H8 float NULL, H9 float NULL, H10 float NULL, H11 float NULL, H12 float NULL,
  H13 float NULL, H14 float NULL, H15 float NULL, H16 float NULL, H17 float NULL, H18 float NULL,
  H19 float NULL, H20 float NULL, H21 float NULL, H22 float NULL, H23 float NULL, H24 float NULL,
  Unit nvarchar(10) NOT NULL
);

-- Export data for Mactor; DaMactor checks that these tables exist before it reads them.
CREATE TABLE mactorFloats (
  devId int NOT NULL,
  [time] datetime NOT NULL,
  parameter nvarchar(100) NOT NULL,
  value float NULL
);

CREATE TABLE mactorInts (
  devId int NOT NULL,
  [time] datetime NOT NULL,
  parameter nvarchar(100) NOT NULL,
  value int NULL
);

-- Seed rows: Parameters and emailSettings are updated without WHERE, MetExSettings by type, so the rows must exist.
INSERT INTO [Parameters] (MetdacTcpIpAddress) VALUES ('127.0.0.1');
INSERT INTO emailSettings (enabled) VALUES (0);
INSERT INTO MetExSettings ([Type]) VALUES (1);
INSERT INTO MetExSettings ([Type]) VALUES (2);
INSERT INTO MetExSettings ([Type]) VALUES (3);
INSERT INTO MetExSettings ([Type]) VALUES (4);
INSERT INTO MetExSettings ([Type]) VALUES (6);
INSERT INTO MetExSettings ([Type]) VALUES (7);
INSERT INTO MetExSettings ([Type]) VALUES (8);
INSERT INTO MetExSettings ([Type]) VALUES (9);
GO
