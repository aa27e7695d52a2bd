-- NorriTo schema (T-SQL): every table that the data layers read and write.
CREATE TABLE [Address] (
    [AddrId] int IDENTITY(1,1) PRIMARY KEY,
    [Name] nvarchar(50) NOT NULL,
    [AddrLevel] int NOT NULL,
    [ParentId] int NOT NULL
);
CREATE TABLE [Advertisement] (
    [AdId] int IDENTITY(1,1) PRIMARY KEY,
    [ShopId] int NOT NULL,
    [ShopName] nvarchar(80) NOT NULL,
    [ShopType] int NOT NULL,
    [Detail] nvarchar(255) NOT NULL,
    [Image] nvarchar(200) NOT NULL,
    [Priority] int NOT NULL,
    [CreateTime] datetime NOT NULL,
    [EndTime] datetime NOT NULL,
    [Enable] bit NOT NULL
);
CREATE TABLE [Comment] (
    [Id] int IDENTITY(1,1) PRIMARY KEY,
    [ItemId] int NOT NULL,
    [Username] nvarchar(50) NOT NULL,
    [Score] float NOT NULL,
    [Comment] nvarchar(500) NOT NULL,
    [Time] datetime NOT NULL,
    [Enable] bit NOT NULL,
    [ShipTime] int NOT NULL,
    [CommentType] nvarchar(20) NOT NULL,
    [Good] int NOT NULL,
    [Bad] int NOT NULL
);
CREATE TABLE [Hotel] (
    [HotelId] int IDENTITY(1,1) PRIMARY KEY,
    [AreaId] int NOT NULL,
    [HotelName] nvarchar(80) NOT NULL,
    [Descn] nvarchar(255) NOT NULL,
    [Face] nvarchar(200) NOT NULL,
    [Phone] nvarchar(20) NOT NULL,
    [Address] nvarchar(200) NOT NULL,
    [Enable] bit NOT NULL,
    [BossId] int NOT NULL,
    [Longitude] float NOT NULL,
    [Latitude] float NOT NULL
);
CREATE TABLE [HotelImage] (
    [HotelId] int NOT NULL,
    [Image] nvarchar(200) NOT NULL
);
CREATE TABLE [Item] (
    [ItemId] int IDENTITY(1,1) PRIMARY KEY,
    [ShopId] int NOT NULL,
    [ListPrice] decimal(10,2) NOT NULL,
    [UnitCost] decimal(10,2) NOT NULL,
    [Supplier] int NOT NULL,
    [Status] bit NOT NULL,
    [Name] nvarchar(80) NOT NULL,
    [TypeId] int NOT NULL,
    [Image] nvarchar(200) NOT NULL,
    [Descn] nvarchar(4000) NOT NULL,
    [ShopType] nvarchar(20) NOT NULL,
    [Hot] bit NOT NULL
);
CREATE TABLE [ItemImage] (
    [ItemId] int NOT NULL,
    [RowNum] int NOT NULL,
    [ImageUrl] nvarchar(200) NOT NULL,
    [Descn] nvarchar(4000) NOT NULL
);
CREATE TABLE [ItemType] (
    [TypeId] int IDENTITY(1,1) PRIMARY KEY,
    [Name] nvarchar(40) NOT NULL,
    [TypeBelongs] nvarchar(20) NOT NULL
);
CREATE TABLE [Orders] (
    [OrderId] int IDENTITY(1,1) PRIMARY KEY,
    [UserId] int NOT NULL,
    [ShopId] int NOT NULL,
    [OrderTime] datetime NOT NULL,
    [ReceiverName] nvarchar(50) NOT NULL,
    [ShipAddr1] int NOT NULL,
    [ShipAddr2] nvarchar(50) NOT NULL,
    [TotalPrice] decimal(10,2) NOT NULL,
    [AuthorizationNumber] int NULL,
    [Status] int NOT NULL,
    [Phone] varchar(20) NOT NULL,
    [LongCode] nvarchar(50) NOT NULL
);
CREATE TABLE [LineItem] (
    [OrderId] int NOT NULL,
    [LineNum] int NOT NULL,
    [ItemId] int NOT NULL,
    [Name] nvarchar(50) NOT NULL,
    [Quantity] int NOT NULL,
    [UnitPrice] decimal(10,2) NOT NULL
);
CREATE TABLE [PhoneMessage] (
    [ID] int IDENTITY(1,1) PRIMARY KEY,
    [UserID] int NOT NULL,
    [PhoneNumber] nvarchar(20) NOT NULL,
    [ReturnKey] nvarchar(20) NOT NULL,
    [CreateOn] datetime NOT NULL
);
CREATE TABLE [Shop] (
    [ShopId] int IDENTITY(1,1) PRIMARY KEY,
    [AreaId] int NOT NULL,
    [Name] varchar(80) NOT NULL,
    [Descn] varchar(500) NOT NULL,
    [Image] varchar(200) NOT NULL,
    [Phone] varchar(20) NOT NULL,
    [Address] nvarchar(200) NOT NULL,
    [Enable] bit NOT NULL,
    [BossId] int NOT NULL,
    [ShopTypeId] int NOT NULL,
    [Longitude] float NOT NULL,
    [Latitude] float NOT NULL,
    [Notice] nvarchar(250) NOT NULL,
    [CouponUrl] nvarchar(255) NOT NULL
);
CREATE TABLE [ServiceArea] (
    [ShopId] int NOT NULL,
    [SchoolId] int NOT NULL
);
CREATE TABLE [ShopImage] (
    [ShopId] int NOT NULL,
    [Image] nvarchar(200) NOT NULL,
    [Descn] nvarchar(4000) NOT NULL
);
CREATE TABLE [ShopType] (
    [TypeId] int IDENTITY(1,1) PRIMARY KEY,
    [TypeName] nvarchar(20) NOT NULL,
    [FlagName] nvarchar(20) NOT NULL
);
CREATE TABLE [SiteMessage] (
    [Id] int IDENTITY(1,1) PRIMARY KEY,
    [UserId] int NOT NULL,
    [UserName] nvarchar(15) NOT NULL,
    [MessageContent] nvarchar(400) NOT NULL,
    [CreateTime] datetime NOT NULL,
    [Status] int NOT NULL
);
-- Profile provider
CREATE TABLE [Profiles] (
    [UniqueID] int IDENTITY(1,1) PRIMARY KEY,
    [Username] nvarchar(256) NOT NULL,
    [ApplicationName] nvarchar(256) NOT NULL,
    [IsAnonymous] bit NOT NULL,
    [LastActivityDate] datetime NOT NULL,
    [LastUpdatedDate] datetime NOT NULL
);
CREATE TABLE [Account] (
    [UniqueID] int NOT NULL,
    [Email] nvarchar(80) NULL,
    [Name] nvarchar(80) NULL,
    [Sex] bit NOT NULL,
    [AddressId] int NOT NULL,
    [AddressDetail] nvarchar(200) NULL,
    [Phone] nvarchar(20) NULL,
    [Image] nvarchar(200) NULL
);
