using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using Microsoft.Phone.Marketplace;
using SecurityCard;
using Xunit;

// The jobs of ../shared/PLAN.md, each driven through the real pages as the phone host starts them.
// One class, so the tests run one after another: the app keeps static state and one isolated store.
public class JobTests
{
    private readonly SecureCardData plain = Secure("국민", "");
    private readonly SecureCardData locked = Secure("우리", "pw");
    private readonly CreditCardData credit = new CreditCardData { Name = "신한", Code = "321" };

    public JobTests()
    {
        IsolatedStorageFile.GetUserStoreForApplication().Remove();
        DataManager.CardDatas.Clear();
        LicenseInformation.Trial = true;
        new[] { 1111, 2222, 3333, 4444, 2030, 7 }.CopyTo(credit.Data, 0);
    }

    private static SecureCardData Secure(string name, string password)
    {
        var card = new SecureCardData { Name = name, Code = "123-456", Password = password };
        for (int i = 0; i < 35; i++) card.Data[i] = (i + 1) * 101;
        return card;
    }

    private void SaveArchive()
    {
        DataManager.CardDatas.AddRange(new CardData[] { plain, locked, credit });
        DataManager.SaveTo();
    }

    // Starts the app as the host does, on the start page or on a tile's link, and returns all that it printed.
    private static string Start(string input, params string[] link)
    {
        DataManager.CardDatas.Clear();
        var output = new StringWriter();
        Console.SetIn(new StringReader(input));
        Console.SetOut(output);
        Program.Main(link);
        return output.ToString();
    }

    // The page links printed, in order.
    private static string[] Pages(string output) => output.Split('\n').Where(l => l.StartsWith("/")).ToArray();

    private static string Last(string output) => output.Substring(output.LastIndexOf("\n/") + 1);

    [Fact]
    public void StartListsSavedCards()
    {
        SaveArchive();
        var shown = Start("show\n");
        Assert.Equal(new[] { "/MainPage.xaml", "/MainPage.xaml" }, Pages(shown));
        Assert.Contains("lstSecure 1: 국민 123-456\nlstSecure 2: 우리 123-456\n", shown);
        Assert.Contains("lstCredit 1: 신한 ", shown);
        Assert.Contains("button: 보안 카드\nbutton: 신용 카드\nmenu: 모두 삭제\n", shown);
    }

    private static int Count(string output, string text) => output.Split(text).Length - 1;
}
