-- KPI platform schema for MariaDB: one table per entity of KPIDbContext, plus the stored procedures the code calls.
SET NAMES utf8mb4;

-- platform users (administrators, supervisitors)
CREATE TABLE `User` (
    `UserID` INT NOT NULL AUTO_INCREMENT,
    `UserName` VARCHAR(256) NOT NULL,
    `Password` VARCHAR(256) NULL,
    `RoleName` VARCHAR(100) NULL,
    `LastLoginTime` DATETIME NULL,
    `LastLoginIP` VARCHAR(100) NULL,
    `ModifyTime` DATETIME NULL,
    PRIMARY KEY (`UserID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- group categories
CREATE TABLE `GroupCategory` (
    `GroupCategoryID` INT NOT NULL AUTO_INCREMENT,
    `GroupCategoryName` VARCHAR(256) NOT NULL,
    `GroupCategoryDescription` LONGTEXT NULL,
    `GroupCategoryAddTime` DATETIME NULL,
    `GroupCategoryModifyTime` DATETIME NULL,
    PRIMARY KEY (`GroupCategoryID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- groups (units); a portal user's DeptId is a GroupID
CREATE TABLE `Group` (
    `GroupID` INT NOT NULL AUTO_INCREMENT,
    `GroupName` VARCHAR(256) NOT NULL,
    `GroupShortName` VARCHAR(256) NULL,
    `GroupDispName` VARCHAR(256) NULL,
    `IsShowOnHomePage` TINYINT(1) NOT NULL DEFAULT 0,
    `GroupCategoryID` INT NOT NULL DEFAULT 0,
    PRIMARY KEY (`GroupID`),
    CONSTRAINT `FK_Group_GroupCategory` FOREIGN KEY (`GroupCategoryID`) REFERENCES `GroupCategory` (`GroupCategoryID`) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- KPIs
CREATE TABLE `KPI` (
    `KPIID` INT NOT NULL AUTO_INCREMENT,
    `GroupID` INT NOT NULL DEFAULT 0,
    `KPIContent` LONGTEXT NOT NULL,
    `ActionPlans` LONGTEXT NULL,
    `StartTime` DATETIME NULL,
    `FinishTime` DATETIME NULL,
    `ResponseDepartment` VARCHAR(256) NULL,
    `ResponsablePerson` VARCHAR(256) NULL,
    `RPTel` VARCHAR(100) NULL,
    `ResponsibleLeadership` VARCHAR(256) NULL,
    `RLTel` VARCHAR(100) NULL,
    `CurrentState` VARCHAR(100) NULL,
    `PreState` VARCHAR(100) NULL,
    `KPIAddTime` DATETIME NULL,
    `TheYear` INT NOT NULL DEFAULT 0,
    `CreateUserName` VARCHAR(256) NULL,
    `IsDeleted` TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (`KPIID`),
    CONSTRAINT `FK_KPI_Group` FOREIGN KEY (`GroupID`) REFERENCES `Group` (`GroupID`) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- pending KPI edit, same key as its KPI
CREATE TABLE `KPIForUpdate` (
    `KPIID` INT NOT NULL,
    `UpdatedKPIContent` LONGTEXT NOT NULL,
    `UpdatedStartTime` DATETIME NULL,
    `UpdatedFinishTime` DATETIME NULL,
    `UpdatedResponseDepartment` VARCHAR(256) NULL,
    `UpdatedResponsablePerson` VARCHAR(256) NULL,
    `UpdatedRPTel` VARCHAR(100) NULL,
    `UpdatedResponsibleLeadership` VARCHAR(256) NULL,
    `UpdatedRLTel` VARCHAR(100) NULL,
    `UpdatedActionPlan` LONGTEXT NULL,
    PRIMARY KEY (`KPIID`),
    CONSTRAINT `FK_KPIForUpdate_KPI` FOREIGN KEY (`KPIID`) REFERENCES `KPI` (`KPIID`) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- KPI progress, same key as its KPI
CREATE TABLE `KPIProgress` (
    `KPIID` INT NOT NULL,
    `Quarter1Progress` LONGTEXT NULL,
    `Quarter2Progress` LONGTEXT NULL,
    `Quarter3Progress` LONGTEXT NULL,
    `Quarter4Progress` LONGTEXT NULL,
    `KPIProgressAddTime` DATETIME NULL,
    `KPIProgressState` VARCHAR(100) NULL,
    `EndOfTheYearAssessment` LONGTEXT NULL,
    `KPIProgressRemark` LONGTEXT NULL,
    PRIMARY KEY (`KPIID`),
    CONSTRAINT `FK_KPIProgress_KPI` FOREIGN KEY (`KPIID`) REFERENCES `KPI` (`KPIID`) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- pending progress edit, same key as its KPI
CREATE TABLE `KPIProgressForUpdate` (
    `KPIID` INT NOT NULL,
    `UpdatedQuarter1Progress` LONGTEXT NULL,
    `UpdatedQuarter2Progress` LONGTEXT NULL,
    `UpdatedQuarter3Progress` LONGTEXT NULL,
    `UpdatedQuarter4Progress` LONGTEXT NULL,
    `UpdateKPIProgressTime` DATETIME NULL,
    PRIMARY KEY (`KPIID`),
    CONSTRAINT `FK_KPIProgressForUpdate_KPI` FOREIGN KEY (`KPIID`) REFERENCES `KPI` (`KPIID`) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- policy documents
CREATE TABLE `PolicyDocuments` (
    `PolicyDocumentID` INT NOT NULL AUTO_INCREMENT,
    `PolicyDocumentTitle` VARCHAR(500) NOT NULL,
    `PolicyDocumentContent` LONGTEXT NULL,
    `PolicyDocumentAddTime` DATETIME NULL,
    `PolicyDocumentModifyTime` DATETIME NULL,
    `PolicyDocumentAtt1` LONGTEXT NULL,
    `PolicyDocumentAtt2` LONGTEXT NULL,
    `PolicyDocumentAtt3` LONGTEXT NULL,
    PRIMARY KEY (`PolicyDocumentID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- work news
CREATE TABLE `WorkNews` (
    `WorkNewsID` INT NOT NULL AUTO_INCREMENT,
    `WorkNewsTitle` VARCHAR(500) NOT NULL,
    `WorkNewsContent` LONGTEXT NULL,
    `WorkNewsAddTime` DATETIME NULL,
    `WorkNewsModifyTime` DATETIME NULL,
    PRIMARY KEY (`WorkNewsID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- internal mail; MailRecievers NULL or empty = draft
CREATE TABLE `MailMessage` (
    `MailID` INT NOT NULL AUTO_INCREMENT,
    `MailSubject` VARCHAR(500) NULL,
    `MailContent` LONGTEXT NULL,
    `MailFrom` VARCHAR(256) NULL,
    `MailSendTime` DATETIME NOT NULL,
    `CreatedTime` DATETIME NULL,
    `MailAttFile` VARCHAR(1000) NULL,
    `MailIsDelete` INT NOT NULL DEFAULT 0,
    `MailRecievers` LONGTEXT NULL,
    PRIMARY KEY (`MailID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- one inbox entry per mail and recipient
CREATE TABLE `MailReciever` (
    `MailID` INT NOT NULL,
    `Reciever` VARCHAR(256) NOT NULL,
    `IsRead` INT NOT NULL DEFAULT 0,
    PRIMARY KEY (`MailID`, `Reciever`),
    CONSTRAINT `FK_MailReciever_MailMessage` FOREIGN KEY (`MailID`) REFERENCES `MailMessage` (`MailID`) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

DELIMITER //

-- work news page (pageindex from 1), newest first, title filtered by keys
CREATE PROCEDURE `proc_selectWorkNewsPageing`(IN pagesize INT, IN pageindex INT, OUT PageCount INT, OUT rowCount INT,
    IN `keys` VARCHAR(500) CHARACTER SET utf8mb4)
BEGIN
    DECLARE skiprows INT;
    SELECT COUNT(*) INTO rowCount FROM `WorkNews` w
        WHERE `keys` IS NULL OR `keys` = '' OR w.`WorkNewsTitle` LIKE CONCAT('%', `keys`, '%');
    SET PageCount = CEILING(rowCount / pagesize);
    SET skiprows = (GREATEST(pageindex, 1) - 1) * pagesize;
    SELECT w.`WorkNewsID`, w.`WorkNewsTitle`, w.`WorkNewsContent`, w.`WorkNewsAddTime`, w.`WorkNewsModifyTime`
        FROM `WorkNews` w
        WHERE `keys` IS NULL OR `keys` = '' OR w.`WorkNewsTitle` LIKE CONCAT('%', `keys`, '%')
        ORDER BY w.`WorkNewsAddTime` DESC, w.`WorkNewsID` DESC
        LIMIT skiprows, pagesize;
END //

-- policy documents page (pageindex from 1), newest first, title filtered by keys
CREATE PROCEDURE `proc_selectPolicyDocumentsPageing`(IN pagesize INT, IN pageindex INT, OUT PageCount INT, OUT rowCount INT,
    IN `keys` VARCHAR(500) CHARACTER SET utf8mb4)
BEGIN
    DECLARE skiprows INT;
    SELECT COUNT(*) INTO rowCount FROM `PolicyDocuments` p
        WHERE `keys` IS NULL OR `keys` = '' OR p.`PolicyDocumentTitle` LIKE CONCAT('%', `keys`, '%');
    SET PageCount = CEILING(rowCount / pagesize);
    SET skiprows = (GREATEST(pageindex, 1) - 1) * pagesize;
    SELECT p.`PolicyDocumentID`, p.`PolicyDocumentTitle`, p.`PolicyDocumentContent`, p.`PolicyDocumentAddTime`,
            p.`PolicyDocumentModifyTime`, p.`PolicyDocumentAtt1`, p.`PolicyDocumentAtt2`, p.`PolicyDocumentAtt3`
        FROM `PolicyDocuments` p
        WHERE `keys` IS NULL OR `keys` = '' OR p.`PolicyDocumentTitle` LIKE CONCAT('%', `keys`, '%')
        ORDER BY p.`PolicyDocumentAddTime` DESC, p.`PolicyDocumentID` DESC
        LIMIT skiprows, pagesize;
END //

-- a portal user by user name, with the name of his KPI group
CREATE PROCEDURE `KPI_GetUser2`(IN USERNAME VARCHAR(256) CHARACTER SET utf8mb4)
BEGIN
    SELECT u.`ID`, u.`Username`, u.`C_Name`, u.`DeptId`, u.`IsDocReceiver`, u.`MobileNO`, u.`SectionOfficeID`,
            u.`Address`, g.`GroupName` AS `DeptName`
        FROM `PortalUser` u LEFT JOIN `Group` g ON g.`GroupID` = u.`DeptId`
        WHERE u.`Username` = USERNAME;
END //

-- the document receivers of a department (KPI group)
CREATE PROCEDURE `KPI_GetDocRecieverByDept`(IN DEPTID INT)
BEGIN
    SELECT u.`ID`, u.`Username`, u.`C_Name`, u.`DeptId`, u.`IsDocReceiver`, u.`MobileNO`, u.`SectionOfficeID`,
            u.`Address`, g.`GroupName` AS `DeptName`
        FROM `PortalUser` u LEFT JOIN `Group` g ON g.`GroupID` = u.`DeptId`
        WHERE u.`DeptId` = DEPTID AND u.`IsDocReceiver` = 1
        ORDER BY u.`ID`;
END //

DELIMITER ;
