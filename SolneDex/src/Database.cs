/*
 * Copies the bundled content database into local storage, opens it and rebuilds it when its
 * version table is missing or holds a version below CurrentDbVersion, then opens the user database
 * and creates its tables. PrepareAsync must finish before QuestionsConnection or UsersConnection
 * is used, since both stay null until it assigns them. On an outdated copy the upgrade path closes
 * the connection, deletes the local file, copies the bundled file again, reopens it and prepares
 * it. PrepareQuestionsDatabase moves rows from the fiat_ tables into the mapped tables, drops the
 * sources, adds indexes and writes the version row last.
 */
using SolneDex.Models.Questions;
using SQLite;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SolneDex
{
    public static class Database
    {
        public const string ContentFileName = "f_content.db";
        public const string UsersFileName = "user.db";

        public static SQLiteConnection QuestionsConnection { get; private set; }
        public static SQLiteConnection UsersConnection { get; private set; }

        public static async Task PrepareAsync()
        {
            // The local copy is named content.db, not the deployment name held in ContentFileName.
            var localDbPath = Path.Combine(FileHelper.Singleton.LocalDirectory, "content.db");
            await FileHelper.Singleton.CopyDeploymentFile(ContentFileName, localDbPath);

            // The flags omit Create, so opening needs the copied file to exist; FullMutex
            // serializes use from several threads, and the true argument stores DateTime values as
            // ticks.
            QuestionsConnection = new SQLiteConnection(
                localDbPath,
                SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.FullMutex,
                true
            );

            // ExecuteScalar yields null when sqlite_master has no table named version, which marks
            // a copy that was never prepared.
            var dbVersionTable = QuestionsConnection.ExecuteScalar<string>("SELECT name FROM sqlite_master WHERE type='table' AND name='version'");
            if (dbVersionTable == null)
            {
                await PrepareQuestionsDatabase(CurrentDbVersion);
            }
            else if (QuestionsConnection.Table<Models.Questions.Version>().First().Database < CurrentDbVersion)
            {
                // The connection is closed, cleared and the async pool reset so that nothing still
                // holds the file when it is deleted below.
                QuestionsConnection.Close();
                QuestionsConnection = null;
                SQLiteAsyncConnection.ResetPool();

                File.Delete(localDbPath);

                await FileHelper.Singleton.CopyDeploymentFile(ContentFileName, localDbPath);

                QuestionsConnection = new SQLiteConnection(
                    localDbPath,
                    SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.FullMutex,
                    true
                );

                // For example, a stored version of 86 against 87 takes this rebuild; a stored 87
                // or higher skips it.
                await PrepareQuestionsDatabase(CurrentDbVersion);
            }
            // The users file opens with Create, so it is made on first run, and the upgrade path
            // never deletes it, so user data outlives content rebuilds.
            UsersConnection = new SQLiteConnection(Path.Combine(FileHelper.Singleton.LocalDirectory, UsersFileName), SQLiteOpenFlags.Create | SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.FullMutex, true);
            PrepareUserDatabase();
        }

        private static async Task PrepareQuestionsDatabase(int databaseVersion)
        {
            try
            {
                QuestionsConnection.CreateTable<Question>();
                QuestionsConnection.CreateTable<Answer>();
                // The column list is positional, so its order must match the Question table's
                // mapped columns; the leading null lets SQLite assign the key.
                QuestionsConnection.Execute("INSERT INTO questions SELECT null, program_id, topic_id, level, gcode, question, answer, acat, acatsub, ansmode, a1, a2, a3, a4, a5, a6 FROM fiat_questions");
                QuestionsConnection.Execute("DROP TABLE fiat_questions");
                QuestionsConnection.Execute("INSERT INTO answers SELECT null, acat, acatsub, answer FROM fiat_answers");
                QuestionsConnection.Execute("DROP TABLE fiat_answers");
                // The topics and textdata tables are not created here, so they must already exist
                // in the copied file.
                QuestionsConnection.Execute("CREATE INDEX topics_program_id_index ON topics (program_id)");
                QuestionsConnection.Execute("CREATE INDEX questions_program_id_index ON questions (program_id)");
                QuestionsConnection.Execute("CREATE INDEX questions_program_id_topic_id_index ON questions (program_id, topic_id)");
                QuestionsConnection.Execute("CREATE INDEX answers_acat_index ON answers (acat)");
                QuestionsConnection.Execute("CREATE INDEX answers_acat_acatsub_index ON answers (acat, acatsub)");
                QuestionsConnection.Execute("CREATE INDEX textdata_tag_index ON textdata (tag)");
                // The version row is written only after the copy and indexes succeed, and
                // PrepareAsync compares its Database value on the next start.
                QuestionsConnection.CreateTable<Models.Questions.Version>();
                var dbVersion = new Models.Questions.Version { Database = CurrentDbVersion };
                QuestionsConnection.Insert(dbVersion);
            }
            catch (Exception e)
            {
                // Errors are shown to the user rather than rethrown, so PrepareAsync carries on and
                // opens the users database.
                await Application.Current.MainPage.DisplayAlert("DB Error", e.Message, "OK");
            }
        }


        private static void PrepareUserDatabase()
        {
            UsersConnection.CreateTable<Models.Users.User>();
            UsersConnection.CreateTable<Models.Users.ScoreSet>();
            UsersConnection.CreateTable<Models.Users.QuestScore>();
            UsersConnection.CreateTable<Models.Users.QueueItem>();
            UsersConnection.CreateTable<Models.Users.UserSettings>();
        }

        /// <summary>
        /// Raising this value makes every installed copy with a lower stored version be replaced
        /// and rebuilt on its next start.
        /// </summary>
        public static int CurrentDbVersion { get; } = 87;
    }
}
