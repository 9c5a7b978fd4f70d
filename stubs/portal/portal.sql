-- Stand-in for the portal's own database (another program the site reads): its users and its latest-info feed, loaded into the KPI database.
SET NAMES utf8mb4;

-- portal users; DeptId is a KPI Group id, IsDocReceiver 1 = the unit's document receiver
CREATE TABLE `PortalUser` (
    `ID` INT NOT NULL AUTO_INCREMENT,
    `Username` VARCHAR(100) NOT NULL,
    `C_Name` VARCHAR(100) NULL,
    `DeptId` INT NOT NULL DEFAULT 0,
    `IsDocReceiver` INT NOT NULL DEFAULT 0,
    `MobileNO` VARCHAR(50) NULL,
    `SectionOfficeID` INT NOT NULL DEFAULT 0,
    `Address` VARCHAR(256) NULL,
    PRIMARY KEY (`ID`),
    UNIQUE KEY `UX_PortalUser_Username` (`Username`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- the portal's latest-info feed (written by GALROLIXLatestInfoRepository)
CREATE TABLE `LatestInfo` (
    `LGuid` VARCHAR(64) NOT NULL,
    `Title` VARCHAR(1000) NULL,
    `Url` VARCHAR(1000) NULL,
    `UserName` VARCHAR(256) NULL,
    `GroupName` VARCHAR(256) NULL,
    `AddTime` DATETIME NULL,
    PRIMARY KEY (`LGuid`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

INSERT INTO `PortalUser` (`ID`, `Username`, `C_Name`, `DeptId`, `IsDocReceiver`, `MobileNO`, `SectionOfficeID`, `Address`) VALUES
(1, 'unit1', '张明', 1, 1, '13800000001', 1, '市政府大楼101室'),
(2, 'unit2', '李华', 2, 1, '13800000002', 1, '市政府大楼201室'),
(3, 'unit3', '王芳', 3, 1, '13800000003', 1, '教育大厦301室'),
(4, 'unit4', '赵强', 4, 1, '13800000004', 2, '东城区政府办公楼'),
(5, 'unit5', '陈静', 5, 1, '13800000005', 2, '西城区政府办公楼'),
(6, 'unit6', '刘洋', 6, 1, '13800000006', 3, '交投大厦12楼'),
(7, 'visitor1', '孙丽', 1, 0, '13900000001', 1, '市政府大楼102室'),
(8, 'visitor2', '周杰', 2, 0, '13900000002', 1, '市政府大楼202室'),
(9, 'visitor3', '吴敏', 3, 0, '13900000003', 1, '教育大厦302室'),
(10, 'visitor4', '郑伟', 4, 0, '13900000004', 2, '东城区政府办公楼'),
(11, 'visitor5', '冯雪', 5, 0, '13900000005', 2, '西城区政府办公楼'),
(12, 'visitor6', '何刚', 6, 0, '13900000006', 3, '交投大厦12楼');
