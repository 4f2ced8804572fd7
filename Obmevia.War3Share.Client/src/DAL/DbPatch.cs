/*
 * Plain data holder for one database patch: its id, the id of the patch it requires, a
 * description, a time and the SQL text.
 */
using System;

namespace Obmevia.War3Share.Client.DAL
{
    class DbPatch
    {
        private int patchId;
        public int PatchId
        {
            get { return patchId; }
            set { patchId = value; }
        }

        /// <summary>
        /// A plain number; nothing here relates it to PatchId.
        /// </summary>
        private int requiredPatchId;
        public int RequiredPatchId
        {
            get { return requiredPatchId; }
            set { requiredPatchId = value; }
        }

        private string description;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        private DateTime executeTime;
        public DateTime ExcuteTime
        {
            get { return executeTime; }
            set { executeTime = value; }
        }

        private string sql;
        public string Sql
        {
            get { return sql; }
            set { sql = value; }
        }

        /// <summary>
        /// Copies each argument into its field without checks; every property also has a setter, so
        /// values can change after construction.
        /// </summary>
        public DbPatch(int patchId, int requiredPatchId, string description, DateTime executeTime, string sql)
        {
            this.patchId = patchId;
            this.requiredPatchId = requiredPatchId;
            this.description = description;
            this.executeTime = executeTime;
            this.sql = sql;
        }
    }
}
