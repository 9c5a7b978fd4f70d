using System;
using System.Collections.Generic;
using System.Linq;
using DataAccess.Models;
using DataAccess.Repository;
using Xunit;

namespace KPI.Tests
{
    /// <summary>
    /// The repositories against the test database (loaded by SiteFixture).
    /// </summary>
    [Collection("site")]
    public class DataLayerTests
    {
        private readonly SiteFixture _Site;

        public DataLayerTests(SiteFixture site)
        {
            _Site = site;
        }

        private static int NewKPI(string content)
        {
            DataAccess.Models.KPI kpi = new DataAccess.Models.KPI
            {
                GroupID = 3, KPIContent = content, ActionPlans = "计划", StartTime = new DateTime(2026, 1, 1), FinishTime = new DateTime(2026, 12, 31),
                CurrentState = "review_pending", KPIAddTime = DateTime.Now, TheYear = 2026, CreateUserName = "unit3"
            };
            using (KPIRepository repository = new KPIRepository())
            {
                Assert.True(repository.CreateKPI(kpi));
            }
            return kpi.KPIID;
        }

        [Fact]
        public void PendingEditIsCopiedWhenApprovedAndDroppedOtherwise()
        {
            int approved = NewKPI("原内容A"), refused = NewKPI("原内容B");
            foreach (int id in new[] { approved, refused })
            {
                using (KPIRepository repository = new KPIRepository())
                {
                    Assert.True(repository.CreateKPIForUpdate(new KPIForUpdate { KPIID = id, UpdatedKPIContent = "旧修改" }));
                    Assert.True(repository.CreateKPIForUpdate(new KPIForUpdate { KPIID = id, UpdatedKPIContent = "新内容", UpdatedRPTel = "123" }));
                }
                using (KPIRepository repository = new KPIRepository())
                {
                    DataAccess.Models.KPI kpi = repository.GetTheKPI(id);
                    Assert.Equal("新内容", kpi.TheKPIForUpdate.UpdatedKPIContent);
                    kpi.CurrentState = id == approved ? "kpi_of_modification_modified_review_approved" : "kpi_of_modification_modified_review_not_approved";
                    Assert.True(repository.UpdateKPI(kpi, true));
                }
            }
            Assert.Equal("新内容\t123", _Site.Sql("SELECT KPIContent, RPTel FROM KPI WHERE KPIID=" + approved));
            Assert.Equal("原内容B", _Site.Sql("SELECT KPIContent FROM KPI WHERE KPIID=" + refused));
            Assert.Equal("0", _Site.Sql("SELECT COUNT(*) FROM KPIForUpdate WHERE KPIID IN (" + approved + "," + refused + ")"));
        }

        [Fact]
        public void ProgressKeepsOtherQuartersAndAppliesThePendingEdit()
        {
            int id = NewKPI("进度测试");
            using (KPIProgressRepository repository = new KPIProgressRepository())
            {
                Assert.True(repository.SaveKPIProgress(new KPIProgress { KPIID = id, Quarter1Progress = "一", KPIProgressState = "processing" }, false));
                Assert.True(repository.SaveKPIProgress(new KPIProgress { KPIID = id, Quarter2Progress = "二", KPIProgressState = "processing" }, false));
                Assert.True(repository.SaveKPIProgressForUpdate(new KPIProgressForUpdate { KPIID = id, UpdatedQuarter2Progress = "二改" }));
            }
            using (KPIProgressRepository repository = new KPIProgressRepository())
            {
                Assert.True(repository.SaveKPIProgress(new KPIProgress { KPIID = id }, true));
                Assert.False(repository.DeleteKPIProgressForUpdate(id));
            }
            Assert.Equal("一\t二改", _Site.Sql("SELECT Quarter1Progress, Quarter2Progress FROM KPIProgress WHERE KPIID=" + id));
        }

        [Fact]
        public void DeleteTakesTheKPIOutOfTheListsOrRemovesItWithItsRows()
        {
            int hidden = NewKPI("删除测试A"), removed = NewKPI("删除测试B");
            using (KPIProgressRepository repository = new KPIProgressRepository())
            {
                repository.SaveKPIProgress(new KPIProgress { KPIID = removed, Quarter1Progress = "一" }, false);
            }
            using (KPIRepository repository = new KPIRepository())
            {
                Assert.True(repository.DeleteKPI(hidden, false));
                Assert.True(repository.DeleteKPI(removed, true));
            }
            using (GroupRepository repository = new GroupRepository())
            {
                Assert.DoesNotContain(repository.GetAllGroupWithKPIs(2026).SelectMany(g => g.ListKPIs), k => k.KPIID == hidden);
            }
            Assert.Equal("1", _Site.Sql("SELECT COUNT(*) FROM KPI WHERE KPIID=" + hidden));
            Assert.Equal("0", _Site.Sql("SELECT (SELECT COUNT(*) FROM KPI WHERE KPIID=" + removed + ") + (SELECT COUNT(*) FROM KPIProgress WHERE KPIID=" + removed + ")"));
        }

        [Fact]
        public void MailPagesCountAndEachUserDeletesOnlyOwnCopy()
        {
            using (MailRepository repository = new MailRepository())
            {
                for (int i = 0; i < 23; i++)
                {
                    repository.CreateMail(new MailMessage
                    {
                        MailSubject = "分页" + i, MailFrom = "unit5", MailSendTime = DateTime.Now,
                        ListMailReciever = new List<MailReciever> { new MailReciever { Reciever = "unit6" } }
                    });
                }
                int total;
                List<MailMessage> page2 = repository.GetRecievedMailList("unit6", 2, 20, out total);
                Assert.Equal(23, total);
                Assert.Equal(3, page2.Count);
                Assert.Equal(23, repository.GetUnReadMailCount("unit6"));
                Assert.True(repository.DeleteInboxMail(page2.Select(m => m.MailID).ToList(), "unit6"));
                repository.GetRecievedMailList("unit6", 1, 20, out total);
                Assert.Equal(20, total);
                repository.GetSendedMailList("unit5", 1, 20, out total);
                Assert.Equal(23, total);
            }
        }

        [Fact]
        public void PagingProceduresCountAndFilterByTitle()
        {
            int pageCount, rowCount;
            {
                DynamicWorkRepository repository = new DynamicWorkRepository();
                for (int i = 0; i < 3; i++)
                {
                    repository.CreateWorkNews(new WorkNews { WorkNewsTitle = "检索专用" + i, WorkNewsAddTime = DateTime.Now, WorkNewsModifyTime = DateTime.Now });
                }
                IList<WorkNews> page = repository.GetWorkNewsListPageing("检索专用", 2, 2, out pageCount, out rowCount);
                Assert.Equal(new[] { 2, 3, 1 }, new[] { pageCount, rowCount, page.Count });
                Assert.Empty(repository.GetWorkNewsListPageing("没有这个词", 20, 1, out pageCount, out rowCount));
                Assert.Equal(0, rowCount);
            }
            {
                IMPPolicyDocument repository = new IMPPolicyDocument();
                Assert.NotEmpty(repository.GetPolicyDocumentsListPageing(null, 20, 1, out pageCount, out rowCount));
                Assert.Equal(rowCount, int.Parse(_Site.Sql("SELECT COUNT(*) FROM PolicyDocuments")));
            }
        }
    }
}
