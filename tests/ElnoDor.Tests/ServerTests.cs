using System.Net;
using System.Text;
using SolroNex.Shared;

namespace ElnoDor.Tests;

/// <summary>
/// The comparable-cars service (FenvoNixClientService.asmx) of the replacement server, called
/// with the envelopes AnalysePage sends.
/// </summary>
public class ServerTests
{
    private static (HttpStatusCode, string) Post(string op, string password, params (string Name, string Text)[] values)
    {
        string body = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><" + op + " xmlns=\"http://tempuri.org/\">"
            + "<username>analyse@test.de</username><password>" + password + "</password>"
            + string.Concat(values.Select(v => "<" + v.Name + ">" + Convert.ToBase64String(Encoding.UTF8.GetBytes(v.Text)) + "</" + v.Name + ">"))
            + "</" + op + "></soap:Body></soap:Envelope>";
        using HttpClient http = new HttpClient();
        StringContent content = new StringContent(body, Encoding.UTF8, "text/xml");
        content.Headers.Add("SOAPAction", "\"http://tempuri.org/" + op + "\"");
        HttpResponseMessage response = http.PostAsync("http://127.0.0.1:" + TestServer.Instance.Port + "/FenvoNixClientService.asmx", content).Result;
        return (response.StatusCode, response.Content.ReadAsStringAsync().Result);
    }

    [Fact]
    public void CombineFilterWithCar_ThenGetAllCarsFromFilter_ReturnOnlyComparableListings()
    {
        string car = TestServer.CarLine("Mazda", "MX-5", 20000, km: 40000, ez: "05/2018", id: 901);
        TestServer.AppendToFeed(car,
            TestServer.CarLine("Mazda", "MX-5", 18000, km: 45000, ez: "02/2019", id: 902),
            TestServer.CarLine("Mazda", "CX-5", 20000, km: 40000, ez: "05/2018", id: 903),
            TestServer.CarLine("Mazda", "MX-5", 40000, km: 40000, ez: "05/2018", id: 904),
            TestServer.CarLine("Mazda", "MX-5", 20000, km: 40000, ez: "05/2012", id: 905));
        string saved = TestServer.Filter(7, new FilterItem { hersteller = "Mazda" });

        (HttpStatusCode status, string answer) = Post("CombineFilterWithCar", TestServer.Password, ("FilterItemString", saved), ("CarString", car));
        Assert.Equal(HttpStatusCode.OK, status);
        FilterItem combined = FilterItem.fromString(Client.GetPropertyValue(answer, "CombineFilterWithCarResult"));
        Assert.Equal(new[] { "MX-5" }, combined.modelle);

        (status, answer) = Post("GetAllCarsFromFilter", TestServer.Password, ("carToCompareString", car), ("carfilter", combined.ToSaveString()));
        string result = Client.GetPropertyValue(WebUtility.HtmlDecode(answer), "GetAllCarsFromFilterResult");
        string[] lines = result.Split("</string>", StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(902, Car.fromString(Assert.Single(lines).Substring(8)).databaseID);

        Assert.Equal(HttpStatusCode.InternalServerError, Post("GetAllCarsFromFilter", "falsch", ("carToCompareString", car), ("carfilter", saved)).Item1);
    }
}
