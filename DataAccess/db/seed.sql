-- Seed data. Sign-in users (Password = DataAccess.CommonHelper.Encrypt(plain)): admin / admin123, super / super123, admin2 / admin123.
SET NAMES utf8mb4;

-- platform users
INSERT INTO `User` (`UserID`, `UserName`, `Password`, `RoleName`, `LastLoginTime`, `LastLoginIP`, `ModifyTime`) VALUES
(1, 'admin', 'uCwCcfYD3DXFhWDqDHGURA==', 'administrators', NULL, NULL, '2026-01-01 09:00:00'),
(2, 'super', 'B/gveJmlpzzZ3G9cV9LM6Q==', 'supervisitors', NULL, NULL, '2026-01-01 09:00:00'),
(3, 'admin2', 'uCwCcfYD3DXFhWDqDHGURA==', 'administrators', NULL, NULL, '2026-01-01 09:00:00');

-- group categories
INSERT INTO `GroupCategory` (`GroupCategoryID`, `GroupCategoryName`, `GroupCategoryDescription`, `GroupCategoryAddTime`, `GroupCategoryModifyTime`) VALUES
(1, '市直部门', '市政府直属工作部门', '2025-01-01 09:00:00', '2025-01-01 09:00:00'),
(2, '区县政府', '各区人民政府', '2025-01-01 09:00:00', '2025-01-01 09:00:00'),
(3, '国有企业', '市属国有企业', '2025-01-01 09:00:00', '2025-01-01 09:00:00');

-- groups (GroupShortName is an Excel sheet name)
INSERT INTO `Group` (`GroupID`, `GroupName`, `GroupShortName`, `GroupDispName`, `IsShowOnHomePage`, `GroupCategoryID`) VALUES
(1, '市发展和改革委员会', '发改委', '市发改委', 1, 1),
(2, '市财政局', '财政局', '市财政局', 1, 1),
(3, '市教育局', '教育局', '市教育局', 0, 1),
(4, '东城区人民政府', '东城区', '东城区政府', 1, 2),
(5, '西城区人民政府', '西城区', '西城区政府', 0, 2),
(6, '市交通投资集团有限公司', '交投集团', '市交投集团', 0, 3);

-- KPIs of this year and last year: the year the database is loaded
SET @y = YEAR(CURDATE());
INSERT INTO `KPI` (`KPIID`, `GroupID`, `KPIContent`, `ActionPlans`, `StartTime`, `FinishTime`, `ResponseDepartment`, `ResponsablePerson`, `RPTel`,
    `ResponsibleLeadership`, `RLTel`, `CurrentState`, `PreState`, `KPIAddTime`, `TheYear`, `CreateUserName`, `IsDeleted`) VALUES
(1, 1, '全年完成重点项目投资120亿元', '建立重点项目月调度机制，逐月通报进度。', CONCAT(@y, '-01-01 00:00:00'), CONCAT(@y, '-12-31 23:59:59'), '投资科', '张明', '13800000001', '王副主任', '13700000001', 'review_pending', NULL, CONCAT(@y, '-01-10 10:00:00'), @y, 'unit1', 0),
(2, 1, '新增省级以上重点项目8个', '梳理项目库，做好项目申报与跟踪服务。', CONCAT(@y, '-01-01 00:00:00'), CONCAT(@y, '-12-31 23:59:59'), '规划科', '张明', '13800000001', '王副主任', '13700000001', 'review_approved', 'review_pending', CONCAT(@y, '-01-11 10:00:00'), @y, 'unit1', 0),
(3, 1, '社会消费品零售总额增长6%', '开展促消费系列活动，落实消费券发放。', CONCAT(@y, '-01-01 00:00:00'), CONCAT(@y, '-12-31 23:59:59'), '经贸科', '张明', '13800000001', '王副主任', '13700000001', 'progress_of_reporting', 'review_approved', CONCAT(@y, '-01-12 10:00:00'), @y, 'unit1', 0),
(4, 2, '一般公共预算收入增长5%', '加强收入征管，做好税源分析。', CONCAT(@y, '-01-01 00:00:00'), CONCAT(@y, '-12-31 23:59:59'), '预算科', '李华', '13800000002', '陈副局长', '13700000002', 'kpi_of_modification_applying', 'review_approved', CONCAT(@y, '-01-10 11:00:00'), @y, 'unit2', 0),
(5, 2, '压减一般性支出10%', '严控三公经费，按季度分析支出结构。', CONCAT(@y, '-01-01 00:00:00'), CONCAT(@y, '-12-31 23:59:59'), '综合科', '李华', '13800000002', '陈副局长', '13700000002', 'progress_report_end', 'progress_of_reporting', CONCAT(@y, '-01-11 11:00:00'), @y, 'unit2', 0),
(6, 3, '新建改扩建中小学校5所', '落实学校建设计划，按期开工竣工。', CONCAT(@y, '-01-01 00:00:00'), CONCAT(@y, '-12-31 23:59:59'), '基建科', '王芳', '13800000003', '刘副局长', '13700000003', 'review_pending', NULL, CONCAT(@y, '-01-15 09:30:00'), @y, 'unit3', 0),
(7, 4, '完成老旧小区改造30个', '分批启动改造，建立居民议事协商机制。', CONCAT(@y, '-01-01 00:00:00'), CONCAT(@y, '-12-31 23:59:59'), '城建办', '赵强', '13800000004', '孙副区长', '13700000004', 'review_approved', 'review_pending', CONCAT(@y, '-01-16 09:30:00'), @y, 'unit4', 0),
(8, 4, '新增城镇就业岗位5000个', '举办招聘会，落实就业补贴政策。', CONCAT(@y, '-01-01 00:00:00'), CONCAT(@y, '-12-31 23:59:59'), '人社局', '赵强', '13800000004', '孙副区长', '13700000004', 'progress_of_reporting', 'review_approved', CONCAT(@y, '-01-17 09:30:00'), @y, 'unit4', 0),
(9, 1, '固定资产投资增长8%', '强化项目储备，推进项目开工。', CONCAT(@y - 1, '-01-01 00:00:00'), CONCAT(@y - 1, '-12-31 23:59:59'), '投资科', '张明', '13800000001', '王副主任', '13700000001', 'end', 'progress_report_end', CONCAT(@y - 1, '-01-10 10:00:00'), @y - 1, 'unit1', 0),
(10, 1, '完成价格监测报告12期', '按月开展重要民生商品价格监测。', CONCAT(@y - 1, '-01-01 00:00:00'), CONCAT(@y - 1, '-12-31 23:59:59'), '价格科', '张明', '13800000001', '王副主任', '13700000001', 'progress_report_end', 'progress_of_reporting', CONCAT(@y - 1, '-01-11 10:00:00'), @y - 1, 'unit1', 0),
(11, 2, '政府债务风险可控', '建立债务风险预警机制。', CONCAT(@y - 1, '-01-01 00:00:00'), CONCAT(@y - 1, '-12-31 23:59:59'), '债务科', '李华', '13800000002', '陈副局长', '13700000002', 'end', 'progress_report_end', CONCAT(@y - 1, '-01-12 11:00:00'), @y - 1, 'unit2', 0),
(12, 4, '建成口袋公园10个', '利用边角地建设口袋公园。', CONCAT(@y - 1, '-01-01 00:00:00'), CONCAT(@y - 1, '-12-31 23:59:59'), '城管局', '赵强', '13800000004', '孙副区长', '13700000004', 'progress_of_reporting', 'review_approved', CONCAT(@y - 1, '-01-13 09:30:00'), @y - 1, 'unit4', 0);

-- progress of the KPIs that reported
INSERT INTO `KPIProgress` (`KPIID`, `Quarter1Progress`, `Quarter2Progress`, `Quarter3Progress`, `Quarter4Progress`, `KPIProgressAddTime`,
    `KPIProgressState`, `EndOfTheYearAssessment`, `KPIProgressRemark`) VALUES
(3, '一季度零售总额增长5.2%。', '二季度零售总额增长5.8%。', '三季度零售总额增长6.1%。', NULL, CONCAT(@y, '-10-08 10:00:00'), 'processing', NULL, NULL),
(5, '一季度一般性支出压减3%。', '二季度累计压减6%。', '三季度累计压减8%。', '四季度累计压减10.5%，完成全年目标。', CONCAT(@y, '-12-05 10:00:00'), 'processing', NULL, NULL),
(8, '一季度新增就业岗位1200个。', '二季度累计新增2600个。', '三季度累计新增3900个。', NULL, CONCAT(@y, '-10-09 10:00:00'), 'processing', NULL, NULL),
(9, '一季度投资增长7.5%。', '二季度投资增长8.1%。', '三季度投资增长8.3%。', '全年投资增长8.6%。', CONCAT(@y - 1, '-12-20 10:00:00'), '优秀', '全年目标超额完成，项目推进有力。', '年度考核优秀'),
(10, '一季度完成监测报告3期。', '二季度累计完成6期。', '三季度累计完成9期。', '全年完成监测报告12期。', CONCAT(@y - 1, '-12-22 10:00:00'), 'processing', NULL, NULL),
(11, '一季度完成债务摸底。', '二季度建立预警机制。', '三季度开展风险评估。', '全年债务风险总体可控。', CONCAT(@y - 1, '-12-21 10:00:00'), '优秀', '债务风险防控措施到位。', '年度考核优秀'),
(12, '一季度完成选址。', '二季度开工建设6个。', '三季度建成4个。', NULL, CONCAT(@y - 1, '-10-10 10:00:00'), 'processing', NULL, NULL);

-- work news
INSERT INTO `WorkNews` (`WorkNewsID`, `WorkNewsTitle`, `WorkNewsContent`, `WorkNewsAddTime`, `WorkNewsModifyTime`) VALUES
(1, '全市KPI考核工作部署会召开', '<p>市政府召开全市KPI考核工作部署会，安排全年考核工作。</p>', '2026-01-05 09:00:00', '2026-01-05 09:00:00'),
(2, '一季度KPI进度填报工作启动', '<p>各单位请于季度末前完成一季度进度填报。</p>', '2026-03-20 09:00:00', '2026-03-20 09:00:00'),
(3, '年中KPI执行情况通报', '<p>上半年各单位KPI执行情况总体良好。</p>', '2026-07-10 09:00:00', '2026-07-10 09:00:00');

-- policy documents
INSERT INTO `PolicyDocuments` (`PolicyDocumentID`, `PolicyDocumentTitle`, `PolicyDocumentContent`, `PolicyDocumentAddTime`, `PolicyDocumentModifyTime`,
    `PolicyDocumentAtt1`, `PolicyDocumentAtt2`, `PolicyDocumentAtt3`) VALUES
(1, '关于印发2026年度KPI考核办法的通知', '<p>现将2026年度KPI考核办法印发给你们，请认真贯彻执行。</p>', '2026-01-03 09:00:00', '2026-01-03 09:00:00', NULL, NULL, NULL),
(2, 'KPI进度填报操作规范', '<p>各单位应按季度如实填报KPI进度。</p>', '2026-02-10 09:00:00', '2026-02-10 09:00:00', NULL, NULL, NULL),
(3, '关于做好年底考核工作的通知', '<p>请各单位做好年底考核的各项准备工作。</p>', '2026-11-15 09:00:00', '2026-11-15 09:00:00', NULL, NULL, NULL);

-- mail: one unread from admin to unit1, one draft of unit1
INSERT INTO `MailMessage` (`MailID`, `MailSubject`, `MailContent`, `MailFrom`, `MailSendTime`, `CreatedTime`, `MailAttFile`, `MailIsDelete`, `MailRecievers`) VALUES
(1, '请及时上报四季度KPI进度', '<p>请于年底前完成四季度KPI进度上报。</p>', 'admin', '2026-12-01 09:00:00', '2026-12-01 09:00:00', NULL, 0, 'unit1'),
(2, '关于KPI调整的说明（草稿）', '<p>拟申请调整部分KPI指标。</p>', 'unit1', '2026-12-02 15:00:00', '2026-12-02 15:00:00', NULL, 0, NULL);

INSERT INTO `MailReciever` (`MailID`, `Reciever`, `IsRead`) VALUES
(1, 'unit1', 0);
