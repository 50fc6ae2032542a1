/*
 * Calls SessionService and WebService directly, with no screens, against the API backed by Store.
 * A sign-in test writes the policy values, mints a new token with Store.NewToken, and calls
 * LoadSession. If the session is allowed, the call returns true and Content holds the policy. If
 * it is refused, the call throws WebserviceException with code 123 and Content stays empty. The
 * other tests pin the other failures: an unknown token, a wrong password, a reply of the wrong
 * shape, and an unreachable address, which gives code 0.
 */
using System.Text.Json.Nodes;
using InsurerApi;
using Xunit;

namespace ObteRio.Tests
{
    /// <summary>The sign-in rules of SessionService.LoadSession and WebService's error paths.</summary>
    [Collection("app")]
    public class SessionRulesTests
    {
        readonly AppFixture _app;

        public SessionRulesTests(AppFixture app)
        {
            _app = app;
            // Starts the app before each test, since xUnit builds a new instance for every test.
            _app.Start();
        }

        /// <summary>A session token of policy 1000001 after giving it these values.</summary>
        static string PolicyWith(int status, string company, string plan, int paidToInDays)
        {
            JsonObject policy = Store.Policy("1000001");
            policy["bill_status"] = status;
            policy["compania"] = company;
            policy["plan"] = plan;
            // The paid-to date is set relative to today, so the +30 and −30 rows keep the same
            // meaning on any run date.
            policy["paid_to_date_formated"] = DateTime.Now.AddDays(paidToInDays).ToString("MM/dd/yyyy");
            return Store.NewToken("1000001");
        }

        [Theory]
        [InlineData(1, "741", "GLOBAL HEALTH PREMIER", 30, true)]
        [InlineData(5, "741", "GLOBAL HEALTH PREMIER", 30, false)]
        [InlineData(2, "124", "GLOBAL HEALTH PREMIER", 30, true)]
        [InlineData(2, "500", "GLOBAL HEALTH PREMIER", 30, false)]
        [InlineData(7, "741", "GLOBAL HEALTH PREMIER", 30, true)]
        [InlineData(7, "741", "GLOBAL HEALTH PREMIER", -30, false)]
        [InlineData(7, "715", "GLOBAL HEALTH PREMIER", 30, false)]
        [InlineData(1, "124", "PRESTIGE VIP TPA", 30, false)]
        [InlineData(1, "124", "PRESTIGE VIP TPA CORPORATE", 30, true)]
        [InlineData(2, "124", "PRESTIGE VIP TPA CORPORATE", 30, false)]
        public async Task SignInRules(int status, string company, string plan, int paidToInDays, bool allowed)
        {
            string token = PolicyWith(status, company, plan, paidToInDays);
            if (allowed)
            {
                Assert.True(await SessionService.Instance.LoadSession(token));
                Assert.Equal("1000001", ((Policy)SessionService.Instance.Content["policy"]).PolicyNumber);
            }
            else
            {
                var refusal = await Assert.ThrowsAsync<WebserviceException>(() => SessionService.Instance.LoadSession(token));
                Assert.Equal(123, refusal.Code);
                Assert.Empty(SessionService.Instance.Content);
            }
        }

        [Fact]
        public async Task UnknownTokenFailsWithTheServiceError()
        {
            var failure = await Assert.ThrowsAsync<WebserviceException>(() => WebService.instance.Information("not-a-token"));
            // An unknown token fails with the service's message and a code other than the sign-in
            // refusal code 123.
            Assert.NotEqual(123, failure.Code);
            Assert.Equal("Invalid or expired session token", failure.Message);
        }

        [Fact]
        public async Task RefusedSignInIsAResponseNotAFailure()
        {
            Response response = await WebService.instance.Auth("1000001", "wrong");
            // A wrong password comes back as a Response that is not successful; no exception is
            // thrown.
            Assert.False(response.Succefull());
        }

        [Fact]
        public async Task ReplyOfTheWrongShapeFails()
        {
            // A text value where the reply should hold a number has to surface as
            // WebserviceException, not as a parse error.
            Store.Policy("1000001")["bill_status"] = "not a number";
            await Assert.ThrowsAsync<WebserviceException>(() => WebService.instance.Information(Store.NewToken("1000001")));
        }

        /// <summary>A WebService on the address OBTERIO_API holds when it is made.</summary>
        class OtherService : WebService
        {
        }

        [Fact]
        public async Task UnreachableServiceFailsWithCodeZero()
        {
            string address = Environment.GetEnvironmentVariable("OBTERIO_API");
            try
            {
                // The variable is set before the service is built, since the address is read at
                // that point. The old value is restored in finally so that later tests reach the
                // real API.
                Environment.SetEnvironmentVariable("OBTERIO_API", "http://127.0.0.1:1/");
                var failure = await Assert.ThrowsAsync<WebserviceException>(() => new OtherService().Agent("token"));
                Assert.Equal(0, failure.Code);
            }
            finally
            {
                Environment.SetEnvironmentVariable("OBTERIO_API", address);
            }
        }
    }
}
