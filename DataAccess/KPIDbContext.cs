/*
 * An Entity Framework code-first context that exposes the entity sets and, in OnModelCreating,
 * sets table naming, required one-to-many links, shared-key one-to-one links and a composite key.
 * Each repository creates its own instance and saves through it.
 */
using DataAccess.Models;
using System.Collections.Generic;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.Entity;

namespace DataAccess
{
    public class KPIDbContext : DbContext
    {
        #region 实体集
        public DbSet<User> User { get; set; }

        public DbSet<Group> Group { get; set; }

        public DbSet<GroupCategory> GroupCategory { get; set; }

        public DbSet<KPI> KPI { get; set; }

        public DbSet<KPIForUpdate> KPIForUpdate { get; set; }

        public DbSet<KPIProgress> KPIProgress { get; set; }

        public DbSet<KPIProgressForUpdate> KPIProgressForUpdate { get; set; }


        public DbSet<PolicyDocuments> PolicyDocuments { get; set; }



        public DbSet<WorkNews> WorkNews { get; set; }

        public DbSet<MailMessage> MailMessages { get; set; }

        public DbSet<MailReciever> MailRecievers { get; set; }
        
        #endregion 实体集

        /// <summary>
        /// Tables are named after the entity class, not the DbSet property, so the MailMessages set
        /// maps to a table named MailMessage.
        /// </summary>
        protected override void OnModelCreating(System.Data.Entity.DbModelBuilder modelBuilder)
        {
            #region 表名和实体的类名称一致

            //移除默认约定，实体中表名参考实体名
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();

            #endregion

            #region 单向一对多关系配置

            // A Group cannot be saved without a GroupCategory referenced through GroupCategoryID,
            // and the category reaches its groups through ListGroups.
            modelBuilder.Entity<Group>()
                        .HasRequired(g => g.TheGroupCategory)
                        .WithMany(gc => gc.ListGroups)
                        .HasForeignKey(g => g.GroupCategoryID);

            #endregion 单向一对多关系配置

            #region 同键一对一关系配置

            // The configured entity is the dependent, so its primary key is also its foreign key
            // to KPI, and a KPIForUpdate needs a KPI with the same key; the next two blocks follow
            // this pattern.
            modelBuilder.Entity<KPIForUpdate>()
                        .HasRequired(kpiu => kpiu.TheKPI)
                        .WithRequiredDependent(kpi => kpi.TheKPIForUpdate);

            modelBuilder.Entity<KPIProgress>()
                        .HasRequired(kpip => kpip.TheKPI)
                        .WithRequiredDependent(kpi => kpi.TheKPIProgress);

            modelBuilder.Entity<KPIProgressForUpdate>()
                        .HasRequired(kpipu => kpipu.TheKPI)
                        .WithRequiredDependent(kpi => kpi.TheKPIProgressForUpdate);
            #endregion

            #region 设置KPI和group的多端关系

            // No foreign key property is named, so Entity Framework conventions choose the column
            // that links a KPI to its required Group.
            modelBuilder.Entity<KPI>()
                        .HasRequired(kpi => kpi.TheGroup)
                        .WithMany(g => g.ListKPIs);

            #endregion

            #region 使用两个外键作为MailMsgReciever的复合主键
            // A receiver row is identified by the MailID and Reciever pair, so the same pair
            // cannot be stored twice.
            modelBuilder.Entity<MailReciever>().HasKey(mr => new { mr.MailID, mr.Reciever });
            // Every receiver must belong to a MailMessage, reached through TheMailMessage.
            modelBuilder.Entity<MailMessage>().HasMany(m => m.ListMailReciever).WithRequired(mr => mr.TheMailMessage);
            #endregion
        }
    }
}
