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
        Assert.Contains("lstCredit 1: 신한 1111-2222-3333-XXXX\n", shown);
        Assert.Contains("button: 보안 카드\nbutton: 신용 카드\nmenu: 모두 삭제\n", shown);
    }

    [Fact]
    public void AddSecureCardSavesItAndRefusesEmptyFields()
    {
        var shown = Start("click 보안 카드\ntype txtName 국민\nclick 저장\ntype txtCode 9-9\ntype txtNumber 1234\ntype txtNumber 5678\nclick 저장\n");
        Assert.Contains("[카드 보관함] 작성하지 않은 항목이 있습니다.\n/AddSecurePage.xaml", shown);
        Assert.Contains("sldNumber: 3\n", shown);
        Assert.Contains("lstSecure 1: 국민 9-9\n", Last(shown));

        shown = Start("tap lstSecure 1\nslide sldNumber 2\n");
        Assert.Contains("txbCardNo: 9-9\n", shown);
        Assert.Contains("txbCode: 56 78\n", Last(shown));
    }

    [Fact]
    public void PasswordIsOnlyForPurchasedLicence()
    {
        var shown = Start("click 보안 카드\ntype txtName 국민\ntype txtCode 9-9\ntype pwPassword pw\nclick 저장\nclick 저장\nok\n"
            + "click 신용 카드\ntype txtName 신한\ntype pwPassword pw\nclick 추가\n");
        Assert.Equal(2, Count(shown, "[카드 보관함] 패스워드 기능은 구매 사용자만 사용할 수 있습니다."));
        Assert.DoesNotContain("lstSecure 1", shown);

        LicenseInformation.Trial = false;
        shown = Start("click 보안 카드\ntype txtName 국민\ntype txtCode 9-9\ntype pwPassword pw\nclick 저장\ntap lstSecure 1\n");
        Assert.StartsWith("/PasswordPage.xaml?id=", Pages(shown).Last());
    }

    [Fact]
    public void BackFromAddPagesAsksToCancel()
    {
        var shown = Start("click 보안 카드\nback\ncancel\nback\nok\nclick 신용 카드\nback\ncancel\nback\nok\n");
        Assert.Equal(4, Count(shown, "[카드 보관함] 작성을 취소하시겠습니까?"));
        Assert.Equal(new[] { "/MainPage.xaml", "/AddSecurePage.xaml", "/AddSecurePage.xaml", "/MainPage.xaml",
            "/AddCreditPage.xaml", "/AddCreditPage.xaml", "/MainPage.xaml" }, Pages(shown));
    }

    [Fact]
    public void AddCreditCardSavesItAndRefusesAMonthOutOfRange()
    {
        var shown = Start("click 신용 카드\ntype txtName 신한\ntype txtNumber1 1234\ntype txtNumber2 5678\ntype txtNumber3 9012\ntype txtNumber4 3456\n"
            + "type txtSecureCode 321\ntype txtExpiryYear 2030\ntype txtExpireMonth 13\nclick 추가\ntype txtExpireMonth 7\nclick 추가\n");
        Assert.Contains("[카드 보관함] 작성하지 않은 항목이나 잘못된 항목이 있습니다.\n/AddCreditPage.xaml", shown);
        Assert.Contains("lstCredit 1: 신한 1234-5678-9012-XXXX\n", Last(shown));
        Assert.Contains("lstCredit 1: 신한 1234-5678-9012-XXXX\n", Start(""));
    }

    [Fact]
    public void DeleteOneCardAfterOk()
    {
        SaveArchive();
        var shown = Start("hold lstSecure 1 삭제\ncancel\nhold lstSecure 1 삭제\nok\n");
        Assert.Equal(2, Count(shown, "[카드 보관함] 삭제하시겠습니까? 삭제하면 복구할 수 없습니다."));
        Assert.Contains("lstSecure 1: 국민", shown);
        Assert.Contains("lstSecure 1: 우리 123-456\n신용 카드", Last(shown));
        Assert.DoesNotContain("국민", Start(""));
    }

    [Fact]
    public void DeleteAllCardsAfterOk()
    {
        SaveArchive();
        var shown = Start("click 모두 삭제\ncancel\nclick 모두 삭제\nok\n");
        Assert.Equal(2, Count(shown, "[카드 보관함] 모두 삭제하시겠습니까? 삭제하면 복구할 수 없습니다."));
        Assert.Equal(2, Count(shown, "lstCredit 1: 신한"));
        Assert.DoesNotContain(" 1: ", Last(shown));
        Assert.DoesNotContain(" 1: ", Start(""));
    }

    private static int Count(string output, string text) => output.Split(text).Length - 1;
}
