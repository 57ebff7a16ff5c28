-- The database of the connection "BitDBSQL" for MariaDB (run with sql_mode MSSQL): the tables, the stored procedures
-- that CommonDL and LogErrorsDL call, and the rows that the site needs to run.

CREATE TABLE RecoveryInfo (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  MachineName VARCHAR(64) NOT NULL,
  Owner VARCHAR(128) NOT NULL,
  RecoveryGUID VARCHAR(38) NOT NULL,
  RecoveryPassword VARBINARY(256) NOT NULL,
  KeyPackage BLOB NOT NULL,
  TPMHash VARBINARY(256),
  VolumeGUID VARCHAR(38),
  "TimeStamp" DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE Retrievals (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  RetrieverAlias VARCHAR(128),
  RequestedFor VARCHAR(128),
  RetrieverRoleID INT,
  SearchValue VARCHAR(64),
  RetrievedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE SecurityGroups (RoleID INT PRIMARY KEY, SGName VARCHAR(128) NOT NULL);

CREATE TABLE FAQ (FAQID INT AUTO_INCREMENT PRIMARY KEY, SortOrder INT NOT NULL, FAQText TEXT NOT NULL);

CREATE TABLE Config (ConfigName VARCHAR(64) PRIMARY KEY, "Value" VARCHAR(256));

CREATE TABLE EmailTemplates (
  NotificationID INT PRIMARY KEY,
  NotificationType VARCHAR(32) NOT NULL,
  FromAlias VARCHAR(64) NOT NULL,
  Purpose VARCHAR(256) NOT NULL,
  Message TEXT NOT NULL
);

CREATE TABLE Logs (
  LogID INT AUTO_INCREMENT PRIMARY KEY,
  EventType VARCHAR(256),
  Description TEXT,
  LoggedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

DELIMITER //

CREATE PROCEDURE usp_GetBitLockerRecoveryInfoByIDAlias(RecoverypasswordID VARCHAR(38), RetrieverAlias VARCHAR(128),
  RequestedFor VARCHAR(128), RetrieverRoleID INT)
BEGIN
  INSERT INTO Retrievals (RetrieverAlias, RequestedFor, RetrieverRoleID, SearchValue)
    VALUES (RetrieverAlias, RequestedFor, RetrieverRoleID, RecoverypasswordID);
  SELECT r.MachineName, r.RecoveryGUID, r.RecoveryPassword, r.KeyPackage, r.TPMHash, r.Owner
    FROM RecoveryInfo r WHERE r.RecoveryGUID = RecoverypasswordID;
END //

CREATE PROCEDURE usp_GetBitLockerRecoveryInfoAdmin(SearchParameter VARCHAR(64), RetrieverAlias VARCHAR(128),
  RequestedFor VARCHAR(128), RetrieverRoleID INT)
BEGIN
  INSERT INTO Retrievals (RetrieverAlias, RequestedFor, RetrieverRoleID, SearchValue)
    VALUES (RetrieverAlias, RequestedFor, RetrieverRoleID, SearchParameter);
  SELECT r.ID, r.MachineName, r.Owner, r.RecoveryGUID, r.RecoveryPassword, r.KeyPackage, r.TPMHash, r.VolumeGUID,
      CAST(r."TimeStamp" AS CHAR) AS "TimeStamp"
    FROM RecoveryInfo r WHERE r.RecoveryGUID = SearchParameter OR r.MachineName = SearchParameter
    ORDER BY r.ID;
END //

CREATE PROCEDURE usp_GetSecurityGroupByID(RoleID INT)
BEGIN
  SELECT s.SGName FROM SecurityGroups s WHERE s.RoleID = RoleID;
END //

CREATE PROCEDURE usp_GetFAQ()
BEGIN
  SELECT f.FAQID, f.SortOrder, f.FAQText FROM FAQ f ORDER BY f.SortOrder, f.FAQID;
END //

CREATE PROCEDURE usp_InsertFAQ(SortOrder INT, FAQText TEXT)
BEGIN
  INSERT INTO FAQ (SortOrder, FAQText) VALUES (SortOrder, FAQText);
END //

CREATE PROCEDURE usp_UpdateFAQ(FAQID INT, SortOrder INT, FAQText TEXT)
BEGIN
  UPDATE FAQ f SET f.SortOrder = SortOrder, f.FAQText = FAQText WHERE f.FAQID = FAQID;
END //

CREATE PROCEDURE usp_DeleteFAQ(FAQID INT)
BEGIN
  DELETE FROM FAQ WHERE FAQ.FAQID = FAQID;
END //

CREATE PROCEDURE usp_GetConfigData(ConfigName VARCHAR(64))
BEGIN
  SELECT c."Value" FROM Config c WHERE c.ConfigName = ConfigName;
END //

CREATE PROCEDURE usp_UpdateConfigData(ConfigName VARCHAR(64), ConfigValue VARCHAR(256))
BEGIN
  UPDATE Config c SET c."Value" = ConfigValue WHERE c.ConfigName = ConfigName;
END //

CREATE PROCEDURE usp_GetActivitySummaryReport(StartDate DATETIME, EndDate DATETIME)
BEGIN
  SELECT t.RetrieverAlias, t.RetrieverRoleID, COUNT(*) AS Retrievals
    FROM Retrievals t WHERE t.RetrievedOn BETWEEN StartDate AND EndDate
    GROUP BY t.RetrieverAlias, t.RetrieverRoleID ORDER BY t.RetrieverAlias, t.RetrieverRoleID;
END //

CREATE PROCEDURE usp_GetActivityDetailsReport(StartDate DATETIME, EndDate DATETIME)
BEGIN
  SELECT t.RetrievedOn, t.RetrieverAlias, t.RequestedFor, t.RetrieverRoleID, t.SearchValue
    FROM Retrievals t WHERE t.RetrievedOn BETWEEN StartDate AND EndDate ORDER BY t.RetrievedOn, t.ID;
END //

CREATE PROCEDURE usp_GetEmailInformation(NotificationType VARCHAR(32))
BEGIN
  SELECT e.FromAlias, e.Purpose, e.Message FROM EmailTemplates e WHERE e.NotificationType = NotificationType;
END //

CREATE PROCEDURE usp_GetEmailTemplateList()
BEGIN
  SELECT e.NotificationID, e.NotificationType, e.FromAlias, e.Purpose, e.Message
    FROM EmailTemplates e ORDER BY e.NotificationID;
END //

CREATE PROCEDURE usp_UpdateEmailTemplate(NotifID INT, "From" VARCHAR(64), Subject VARCHAR(256), Message TEXT)
BEGIN
  UPDATE EmailTemplates e SET e.FromAlias = "From", e.Purpose = Subject, e.Message = Message
    WHERE e.NotificationID = NotifID;
END //

CREATE PROCEDURE usp_UpdateLogs(EventType VARCHAR(256), Description TEXT)
BEGIN
  INSERT INTO Logs (EventType, Description) VALUES (EventType, Description);
END //

DELIMITER ;

-- The group of the role AppAdminRoleID (3).
INSERT INTO SecurityGroups (RoleID, SGName) VALUES (3, 'BitLocker Recovery Admins');

INSERT INTO Config (ConfigName, "Value") VALUES ('ArchivalDays', '90');

INSERT INTO EmailTemplates (NotificationID, NotificationType, FromAlias, Purpose, Message) VALUES
 (1, 'Requestor', 'bitlockerrecovery', 'BitLocker recovery password retrieved',
  '<p>Dear {EmailTo},</p><p>{Requestor} retrieved the BitLocker recovery password of {MachineName} (owner {Owner}), recovery key ID {RecoveryKeyID}, on {TimeDate}.</p>'),
 (2, 'Manager', 'bitlockerrecovery', 'BitLocker recovery password retrieved for a machine you are told of',
  '<p>Dear {EmailTo},</p><p>{Requestor} retrieved the BitLocker recovery password of {MachineName} (owner {Owner}), recovery key ID {RecoveryKeyID}, on {TimeDate}. If this was not expected, contact the help desk.</p>');

INSERT INTO FAQ (SortOrder, FAQText) VALUES
 (1, 'Where do I find the recovery key ID? It is shown on the BitLocker recovery screen of the locked machine.'),
 (2, 'Who is told when I retrieve a password? You, your manager and the owner of the machine get a mail.'),
 (3, 'What is the TPM owner file? A backup of the owner authorization of the machine''s TPM, to prove that you own it.');
