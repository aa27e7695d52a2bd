/*
 * Checks how ProfileHelper reads the Profiles and Account tables. The tests insert rows directly
 * through SqlHelper on the profile connection string: one profile with a linked account and one
 * anonymous profile without. User ids, inactive profiles, account fields and phone lookups are
 * then read back. The second test covers a user who has no rows at all.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using NorriTo.BLL;
using NorriTo.DBUtility;
using NorriTo.Model;
using Xunit;

namespace NorriTo.Tests
{
    [Collection("Database")]
    public class ProfileTests
    {
        private const string InsertProfile = "INSERT INTO Profiles (Username, ApplicationName, IsAnonymous, LastActivityDate, LastUpdatedDate) VALUES (@Username, @ApplicationName, @IsAnonymous, @LastActivityDate, @LastActivityDate)";
        /// <summary>
        /// INSERT ... SELECT copies UniqueID from the profile with the given username, linking the
        /// account to it. If no such profile exists, no account row is added.
        /// </summary>
        private const string InsertAccount = "INSERT INTO Account (UniqueID, Email, Name, Sex, AddressId, AddressDetail, Phone, Image) SELECT UniqueID, @Email, @Name, @Sex, @AddressId, @AddressDetail, @Phone, @Image FROM Profiles WHERE Username = @Username";

        private static void AddProfile(string username, bool anonymous, DateTime lastActivity)
        {
            // Bit and DateTime types are set explicitly rather than inferred from the value.
            SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringProfile, CommandType.Text, InsertProfile,
                new SqlParameter("@Username", username), new SqlParameter("@ApplicationName", "NorriTo"),
                new SqlParameter("@IsAnonymous", SqlDbType.Bit) { Value = anonymous },
                new SqlParameter("@LastActivityDate", SqlDbType.DateTime) { Value = lastActivity });
        }

        [Fact]
        public void ProfileHelperReadsProfilesAndAccounts()
        {
            AddProfile("alice", false, new DateTime(2026, 1, 1));
            AddProfile("guest-1", true, new DateTime(2026, 1, 2));
            SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringProfile, CommandType.Text, InsertAccount,
                new SqlParameter("@Email", "alice@example.com"), new SqlParameter("@Name", "爱丽丝"),
                new SqlParameter("@Sex", SqlDbType.Bit) { Value = true }, new SqlParameter("@AddressId", SqlDbType.Int) { Value = 11 },
                new SqlParameter("@AddressDetail", "3栋201"), new SqlParameter("@Phone", "13900000001"),
                new SqlParameter("@Image", "alice.jpg"), new SqlParameter("@Username", "alice"));

            ProfileHelper helper = new ProfileHelper();
            // The profile with an account gets a positive id. The anonymous profile without an
            // account gives 0.
            Assert.True(helper.GetUserIdByName("alice") > 0);
            Assert.Equal(0, helper.GetUserIdByName("guest-1"));
            // With true only the non-anonymous profile active before the cutoff comes back, and
            // with false only the anonymous one.
            Assert.Equal(new[] { "alice" }, helper.GetInActiveProfiles(true, new DateTime(2026, 6, 1), "NorriTo"));
            Assert.Equal(new[] { "guest-1" }, helper.GetInActiveProfiles(false, new DateTime(2026, 6, 1), "NorriTo"));
            // A cutoff earlier than both activity times returns nothing.
            Assert.Empty(helper.GetInActiveProfiles(true, new DateTime(2025, 12, 31), "NorriTo"));

            AccountInfo account = helper.GetAccountInfo("alice");
            Assert.Equal("爱丽丝", account.Name);
            Assert.Equal("13900000001", account.Phone);
            Assert.True(account.Sex);
            Assert.Equal(11, account.AddressId);
            Assert.Equal("alice", helper.GetUsernameByPhone("13900000001"));
            // The bound phone gives 1, and a phone that no account uses gives 0.
            Assert.Equal(1, helper.CheckIsUnbindPhone("13900000001"));
        }

        [Fact]
        public void AUserThatIsNotThereHasNoProfile()
        {
            ProfileHelper helper = new ProfileHelper();
            // An unknown user gets id 0 and a null account, and an unknown phone gets a null
            // username.
            Assert.Equal(0, helper.GetUserIdByName("nobody"));
            Assert.Null(helper.GetAccountInfo("nobody"));
            Assert.Null(helper.GetUsernameByPhone("10000000000"));
            Assert.Equal(0, helper.CheckIsUnbindPhone("10000000000"));
        }
    }
}
