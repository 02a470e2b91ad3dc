/*
 * Each test scripts the app through Program.Main: Start feeds newline-separated commands as
 * console input and returns everything printed, and the asserts match page links, field lines and
 * message texts in that output. The constructor runs before every test and empties the isolated
 * store and the static card list, then resets the licence to trial, so each test builds its own
 * archive with SaveArchive or by driving the add pages. Start clears the in-memory list again
 * before launching, so a second Start in one test shows only what was saved to storage.
 */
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
    /// <summary>
    /// The plain card has an empty password and the locked one has "pw", which the password-page
    /// tests type to open it.
    /// </summary>
    private readonly SecureCardData plain = Secure("국민", "");
    private readonly SecureCardData locked = Secure("우리", "pw");
    private readonly CreditCardData credit = new CreditCardData { Name = "신한", Code = "321" };

    public JobTests()
    {
        IsolatedStorageFile.GetUserStoreForApplication().Remove();
        DataManager.CardDatas.Clear();
        LicenseInformation.Trial = true;
        // The view test expects these values shown as the four number groups, expiry year 2030 and
        // month 07; the list masks the last group as XXXX.
        new[] { 1111, 2222, 3333, 4444, 2030, 7 }.CopyTo(credit.Data, 0);
    }

    private static SecureCardData Secure(string name, string password)
    {
        var card = new SecureCardData { Name = name, Code = "123-456", Password = password };
        // Slot i (counting from 0) holds (i + 1) * 101. Slot 1 gets 101 and is expected as "01
        // 01", and slot 35 gets 3535, shown as "35 35".
        for (int i = 0; i < 35; i++) card.Data[i] = (i + 1) * 101;
        return card;
    }

    private void SaveArchive()
    {
        DataManager.CardDatas.AddRange(new CardData[] { plain, locked, credit });
        // Only the saved copy matters, because Start clears the list before launching and the app
        // must read the three cards back from the store.
        DataManager.SaveTo();
    }

    // Starts the app as the host does, on the start page or on a tile's link, and returns all that it printed.
    private static string Start(string input, params string[] link)
    {
        // Without this clear, cards from SaveArchive or an earlier Start would still be in memory
        // and hide whether the app loaded them. When the scripted input runs out, Main raises
        // Closing and returns.
        DataManager.CardDatas.Clear();
        var output = new StringWriter();
        Console.SetIn(new StringReader(input));
        Console.SetOut(output);
        Program.Main(link);
        return output.ToString();
    }

    // The page links printed, in order.
    private static string[] Pages(string output) => output.Split('\n').Where(l => l.StartsWith("/")).ToArray();

    /// <summary>
    /// Returns the text from the last page link onward, that is, the final page shown. With no
    /// "\n/" in the output, LastIndexOf gives -1 and the whole output is returned.
    /// </summary>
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
        // The first 저장 has only a name and is refused. The script then fills slot 1 with 1234 and
        // slot 2 with 5678, slides back to slot 1 and types 4321 over it, and "1." is not
        // accepted.
        var shown = Start("click 보안 카드\ntype txtName 국민\nclick 저장\ntype txtCode 9-9\ntype txtNumber 1234\ntype txtNumber 5678\n"
            + "slide sldNumber 1\ntype txtNumber 4321\ntype txtNumber 1.\nclick 저장\n");
        // A refused save leaves the add page open, so the message is followed by that page's link.
        Assert.Contains("[카드 보관함] 작성하지 않은 항목이 있습니다.\n/AddSecurePage.xaml", shown);
        Assert.Contains("sldNumber: 3\n", shown);
        // Moving back to a filled slot shows its code and stays there to edit it; a non-digit is not taken.
        Assert.Contains("sldNumber: 1\ntxbNumber: 01\ntxtNumber: 1234\n", shown);
        Assert.Contains("lstSecure 1: 국민 9-9\n", Last(shown));

        // A second start reloads from storage, which shows that slot 1 kept 4321 in place of 1234
        // and that slot 2 kept 5678.
        shown = Start("tap lstSecure 1\nslide sldNumber 2\n");
        Assert.Contains("txbCardNo: 9-9\n", shown);
        Assert.Contains("txbCode: 43 21\n", shown);
        Assert.Contains("txbCode: 56 78\n", Last(shown));
    }

    [Fact]
    public void PasswordIsOnlyForPurchasedLicence()
    {
        // The message is counted twice, once from the secure page and once from the credit page,
        // and no card may reach the list.
        var shown = Start("click 보안 카드\ntype txtName 국민\ntype txtCode 9-9\ntype pwPassword pw\nclick 저장\nclick 저장\nok\n"
            + "click 신용 카드\ntype txtName 신한\ntype pwPassword pw\nclick 추가\n");
        Assert.Equal(2, Count(shown, "[카드 보관함] 패스워드 기능은 구매 사용자만 사용할 수 있습니다."));
        Assert.DoesNotContain("lstSecure 1", shown);

        // With a purchased licence the password is kept, so tapping the saved card leads to the
        // password page rather than the view.
        LicenseInformation.Trial = false;
        shown = Start("click 보안 카드\ntype txtName 국민\ntype txtCode 9-9\ntype pwPassword pw\nclick 저장\ntap lstSecure 1\n");
        Assert.StartsWith("/PasswordPage.xaml?id=", Pages(shown).Last());
    }

    [Fact]
    public void BackFromAddPagesAsksToCancel()
    {
        // Each back asks once. After "cancel" the add page's link is printed again, and after "ok"
        // the main page returns, giving four questions and seven links.
        var shown = Start("click 보안 카드\nback\ncancel\nback\nok\nclick 신용 카드\nback\ncancel\nback\nok\n");
        Assert.Equal(4, Count(shown, "[카드 보관함] 작성을 취소하시겠습니까?"));
        Assert.Equal(new[] { "/MainPage.xaml", "/AddSecurePage.xaml", "/AddSecurePage.xaml", "/MainPage.xaml",
            "/AddCreditPage.xaml", "/AddCreditPage.xaml", "/MainPage.xaml" }, Pages(shown));
    }

    [Fact]
    public void AddCreditCardSavesItAndRefusesAMonthOutOfRangeOrANonDigit()
    {
        // There are three refusals (month 13, month "7." and group "345.") and the fourth 추가
        // saves. Start("") then reloads to confirm the card reached storage.
        var shown = Start("click 신용 카드\ntype txtName 신한\ntype txtNumber1 1234\ntype txtNumber2 5678\ntype txtNumber3 9012\ntype txtNumber4 3456\n"
            + "type txtSecureCode 321\ntype txtExpiryYear 2030\ntype txtExpireMonth 13\nclick 추가\ntype txtExpireMonth 7.\nclick 추가\n"
            + "type txtExpireMonth 7\ntype txtNumber4 345.\nclick 추가\ntype txtNumber4 3456\nclick 추가\n");
        Assert.Equal(3, Count(shown, "[카드 보관함] 작성하지 않은 항목이나 잘못된 항목이 있습니다.\n/AddCreditPage.xaml"));
        Assert.Contains("lstCredit 1: 신한 1234-5678-9012-XXXX\n", Last(shown));
        Assert.Contains("lstCredit 1: 신한 1234-5678-9012-XXXX\n", Start(""));
    }

    [Fact]
    public void ViewSecureCardShowsTheSlotsCode()
    {
        SaveArchive();
        var shown = Start("tap lstSecure 1\nslide sldNumber 35\n");
        // Index 1 is the page printed after the start page, so the tap navigated with the card's
        // ID.
        Assert.Equal("/ViewSecurePage.xaml?id=" + plain.ID, Pages(shown)[1]);
        Assert.Contains("PageTitle: 국민\ntextBlock1: 카드 번호\ntxbCardNo: 123-456\n", shown);
        Assert.Contains("txbNumber: 01\ntxbCode: 01 01\n", shown);
        Assert.Contains("txbNumber: 35\ntxbCode: 35 35\n", Last(shown));
    }

    [Fact]
    public void ViewCreditCardShowsNumberExpiryAndCode()
    {
        SaveArchive();
        var shown = Start("tap lstCredit 1\n");
        Assert.Equal("/ViewCreditPage.xaml?id=" + credit.ID, Pages(shown)[1]);
        Assert.Contains("txbNumber1: 1111\n-\ntxbNumber2: 2222\n-\ntxbNumber3: 3333\n-\ntxbNumber4: 4444\n", shown);
        Assert.Contains("txbExpiryYear: 2030\n/\ntxbExpiryMonth: 07\ntextBlock3: 보안 코드\ntxbCode: 321\n", shown);
    }

    [Fact]
    public void PasswordPageOpensTheCardOnlyWithItsPassword()
    {
        SaveArchive();
        // A wrong password goes back to the main page with the message, and the right one opens
        // the view. Back from the view then returns to the main page, which gives the eight links
        // below.
        var shown = Start("tap lstSecure 2\ntype pwPassword no\nclick 확인\ntap lstSecure 2\ntype pwPassword pw\nclick 확인\nback\n");
        Assert.Contains("[카드 보관함] 패스워드를 틀렸습니다.\n/MainPage.xaml", shown);
        var password = "/PasswordPage.xaml?id=" + locked.ID;
        Assert.Equal(new[] { "/MainPage.xaml", password, password, "/MainPage.xaml", password, password,
            "/ViewSecurePage.xaml?id=" + locked.ID, "/MainPage.xaml" }, Pages(shown));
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

    [Fact]
    public void PinnedTileOpensTheCardOrItsPasswordPage()
    {
        SaveArchive();
        var view = "/ViewSecurePage.xaml?id=" + plain.ID;
        var password = "/PasswordPage.xaml?id=" + locked.ID;
        // Pinning makes the host print "tile: name -> link". Starting on that link shows only the
        // card's page, with no main page before it.
        var shown = Start("tap lstSecure 1\nclick 고정\nback\ntap lstCredit 1\nclick 고정\n");
        Assert.Contains("tile: 국민 -> " + view + "\n", shown);
        Assert.Contains("tile: 신한 -> /ViewCreditPage.xaml?id=" + credit.ID + "\n", shown);

        shown = Start("", view);
        Assert.Equal(new[] { view }, Pages(shown));
        Assert.Contains("txbCardNo: 123-456\n", shown);

        // After the correct password, pinning the locked card still links the tile to its password
        // page, not to the view.
        shown = Start("type pwPassword pw\nclick 확인\nclick 고정\n", password);
        Assert.Contains("tile: 우리 -> " + password + "\n", shown);
    }

    [Fact]
    public void FirstStartImportsTheEarlierVersionsFiles()
    {
        var store = IsolatedStorageFile.GetUserStoreForApplication();
        store.CreateDirectory("Files");
        store.CreateDirectory("CreditFiles");
        // Files are written in the earlier layout: the code string, then 35 slots of four bytes
        // each, with every fourth byte 7 and the rest 0 before the XOR. The view is expected to
        // show slot 1 as "00 07".
        using (var writer = new BinaryWriter(store.CreateFile("Files/국민")))
        {
            writer.Write("123-456");
            for (int i = 0; i < 35 * 4; i++) writer.Write((byte)((i % 4 == 3 ? 7 : 0) ^ 0x33));
        }
        // Four shorts for the number groups, the code and a date string, each XORed with the
        // constant as written; the view is expected to show 2030, 07 and 321.
        using (var writer = new BinaryWriter(store.CreateFile("CreditFiles/신한")))
        {
            foreach (short group in new short[] { 1111, 2222, 3333, 4444 }) writer.Write((short)(group ^ 0x24));
            writer.Write(321 ^ 0x67);
            writer.Write("2030-07-01");
        }
        var shown = Start("tap lstSecure 1\nback\ntap lstCredit 1\n");
        Assert.Contains("lstSecure 1: 국민 123-456\n", shown);
        Assert.Contains("txbCode: 00 07\n", shown);
        Assert.Contains("txbExpiryYear: 2030\n/\ntxbExpiryMonth: 07\ntextBlock3: 보안 코드\ntxbCode: 321\n", shown);

        // With the old files gone, a fresh start still lists both cards, so the import must have
        // saved them to the current archive.
        store.DeleteFile("Files/국민");
        store.DeleteFile("CreditFiles/신한");
        shown = Start("");
        Assert.Contains("lstSecure 1: 국민 123-456\n", shown);
        Assert.Contains("lstCredit 1: 신한 1111-2222-3333-XXXX\n", shown);
    }

    [Fact]
    public void ErrorsShowTheirMessagesAndARuntimeErrorEndsTheApp()
    {
        Assert.StartsWith("[카드 보관함] 탐색 오류가 발생했습니다!\n", Start("", "/NoSuchPage.xaml"));

        SaveArchive();
        // An ID that is not in the archive shows its message and then the runtime error, and the
        // app ends before any page or the "show" command is printed.
        var shown = Start("show\n", "/ViewCreditPage.xaml?id=999");
        Assert.Equal("[카드 보관함] 지정한 카드 정보가 없습니다!\n[카드 보관함] 런타임 오류가 발생했습니다!\n", shown);
    }

    /// <summary>
    /// Splitting on the text gives one more piece than the number of occurrences, so two
    /// occurrences give three pieces and a count of 2.
    /// </summary>
    private static int Count(string output, string text) => output.Split(text).Length - 1;
}
