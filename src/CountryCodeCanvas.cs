/*
 * Shows CountryCodeHandler's code table as a paged grid of buttons, in which each ItemList entry
 * is a row whose children are the item buttons. On enable it registers itself with
 * ElrevanVideoButton, sizes the pages from the grid, detects a code if none is set, jumps to the
 * page holding the current code and draws it. PageUpdate is the redraw path: it takes that page's
 * slice of the table, shows the current name, fills and highlights buttons and updates the page
 * counter. Selecting and paging both call it, and each redraw rewires navigation so the page
 * arrows and OK are reached from the last filled slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Diagnostics;


public class CountryCodeCanvas : MonoBehaviour,ICountryCodeControl
{
    public Text EditLineText = null;

    public GameObject Page = null;
    public GameObject PageGroup = null;

    private int NumberOfRowInOnePage;
    private int NumberOfItemInOneRow;


    public List<GameObject> ItemList;

    /// <summary>
    /// Zero-based; the page indicator shows it plus one.
    /// </summary>
    public int CurrentPage = 0;
    private int CurrentRowInThisPage = 0;
    private int CurrentIndexInThisRow = 0;
    private int NumberOfItemInOnePage;
    private int TotalPage;


    
    /// <summary>
    /// Colours of the first button, saved in Awake before any highlight is applied, and copied onto
    /// every button by clearItems.
    /// </summary>
    private ColorBlock BackupButtonColorBlock;


    private static bool DebugEnable = false;
    private static CountryCodeHandler mCountryCodeHandler = null;

    void Awake()
    {
        backupButtonColor();
    }
    // Use this for initialization
    void Start () {

	}

    void Update () {

    }

    void OnEnable()
    {
        PrintElrevanDebugTrace();

        // Registers this canvas as the control that the video buttons report to; OnDisable clears
        // it only if no other control has replaced it since.
        ElrevanVideoButton.iCountryCodeControl = this;

        mCountryCodeHandler = CountryCodeHandler.Instance;
        // Must run before setPageToCodeNow, which divides by the page size computed here.
        initVariable();



        if (mCountryCodeHandler.CodeNow == null)
        {
            PrintElrevanDebugTrace();
            mCountryCodeHandler.AutoDetectCode();
        }

        setPageToCodeNow();
        PageUpdate();
    }

    void OnDisable()
    {
        PrintElrevanDebugTrace();
        if (ElrevanVideoButton.iCountryCodeControl == this)
        {
            ElrevanVideoButton.iCountryCodeControl = null;
        }
    }

    private void initVariable()
    {

        // Items per row are taken from the first row's child count, so the rows are expected to
        // have the same number of buttons.
        NumberOfItemInOneRow = ItemList[0].transform.childCount;
        NumberOfItemInOnePage = ItemList.Count * NumberOfItemInOneRow;

        PrintElrevanDebugTrace("NumberOfItemInOneRow:" + NumberOfItemInOneRow+" ItemList.Count:"+ItemList.Count+" NumberOfItemInOnePage:"+ NumberOfItemInOnePage);
        int TotalItems = mCountryCodeHandler.CodeTable.Count;

        // Ceiling division. Example: 3 rows of 5 give 15 per page; 32 codes give 32 / 15 = 2 with
        // remainder 2, so 3 pages. An empty table gives 0 pages.
        TotalPage = ((TotalItems % NumberOfItemInOnePage) == 0) ? (TotalItems / NumberOfItemInOnePage):(TotalItems / NumberOfItemInOnePage)+1;

        PrintElrevanDebugTrace("TotalItem:" + TotalItems+" TotalPage:"+TotalPage+" CurrentPage:"+CurrentPage);
    }

    private void setPageToCodeNow()
    {

        int CodeNowIndex = mCountryCodeHandler.getCurrentIndex();
        // Integer division picks the page: index 17 with 15 per page lands on page 1, the second
        // page.
        CurrentPage = (CodeNowIndex / NumberOfItemInOnePage);
        PrintElrevanDebugTrace("CurrentPage:"+ CurrentPage);
    }

    private void backupButtonColor()
    {
        // Awake runs once, before the first OnEnable, so this reads the colours before any
        // highlight is applied.
        BackupButtonColorBlock = ItemList[0].transform.GetChild(0).gameObject.GetComponent<Button>().colors;
    }


    /// <summary>
    /// Resets every button before a redraw: blank label, saved colours, inactive, and a down-link
    /// to the same column of the next row. That link undoes the redirection to the page arrows made
    /// for the previous page. The last row's down-links are left unchanged.
    /// </summary>
    private void clearItems()
    {
        for (int i = 0; i < ItemList.Count; i++)
        {
            GameObject row = ItemList[i];
            for (int j = 0; j < row.transform.childCount; j++)
            {
                GameObject item = row.transform.GetChild(j).gameObject;
                item.transform.FindChild("Text").GetComponent<Text>().text = "";
                item.GetComponent<Button>().colors = BackupButtonColorBlock;
                Navigation nav = item.GetComponent<Button>().navigation;
                if (i + 1 < ItemList.Count)
                    nav.selectOnDown = ItemList[i + 1].transform.GetChild(j).GetComponent<Button>();
                item.GetComponent<Button>().navigation = nav;
                item.SetActive(false);
            }
        }
    }

    public void PageUpdate()
    {

       List<CountryCodeInfo> CodeTable =  mCountryCodeHandler.CodeTable;

        int startIndex = CurrentPage*NumberOfItemInOnePage;
        int remainInDataList = CodeTable.Count - startIndex;

        // Clamps to what remains. Example: on page 2 with 15 per page and 32 codes, start is 30
        // and 2 remain, so 2 items are shown.
        int updateCount = (remainInDataList > NumberOfItemInOnePage) ? NumberOfItemInOnePage : remainInDataList;

        PrintElrevanDebugTrace("CurrentPage:" + CurrentPage + " TotalPage:"+ TotalPage + " NumberOfItemInOnePage:"+ NumberOfItemInOnePage+" start:"+startIndex
            +" CodeTable.Count:"+CodeTable.Count+" remainInDataList:"+remainInDataList+" updateCount:"+ updateCount);

          List<CountryCodeInfo> CodeTableCurrentPage = CodeTable.GetRange(startIndex, updateCount);
        PrintElrevanDebugTrace("CodeTableCurrentPage.Count:"+CodeTableCurrentPage.Count);

        // The edit line and the highlight both follow CodeNow, so they are refreshed together on
        // each redraw.
        updateEditLine();
        updateItems(CodeTableCurrentPage);
        UpdatePageIndicator();

    }


    private bool isAtFinalPage()
    {
        PrintElrevanDebugTrace("(TotalPage - 1):"+ (TotalPage - 1)+" CurrentPage:"+ CurrentPage);

        // Using >= also counts any page past the end as final, so NEXT wraps to 0 from there.
        return CurrentPage >= (TotalPage-1);
        
    }

    private bool isAtFirstPage()
    {
        return CurrentPage == 0;
    }


    private void updateEditLine()
    {


        if (mCountryCodeHandler.CodeNow != null)
            EditLineText.text = mCountryCodeHandler.CodeNow.Name;
    }

    /// <summary>
    /// Takes the last filled slot. Each button from column 0 to idx in that row gets a down-link:
    /// to LEFT for columns 0 and 1, to RIGHT for column 2, to OK for columns 3 and 4. Columns above
    /// 4 keep their link. LEFT, RIGHT and OK all point up to that last slot.
    /// </summary>
    private void updateNavForPageArrow(int row, int idx)
    {
        for(int i=0; i <= idx; i++)
        {
            GameObject item = ItemList[row].transform.GetChild(i).gameObject;
            Navigation nav = item.transform.GetComponent<Button>().navigation;

            if(i==0 || i == 1)
            {
                nav.selectOnDown = PageGroup.transform.FindChild("LEFT").GetComponent<Button>();
            }
            if (i == 2)
            {
                nav.selectOnDown = PageGroup.transform.FindChild("RIGHT").GetComponent<Button>();
            }
            if(i == 3 || i== 4)
            {
                nav.selectOnDown = this.gameObject.transform.FindChild("Panel").FindChild("OK").GetComponent<Button>();
            }

            item.transform.GetComponent<Button>().navigation = nav;
        }

        Navigation lNav = PageGroup.transform.FindChild("LEFT").GetComponent<Button>().navigation;
        lNav.selectOnUp = ItemList[row].transform.GetChild(idx).GetComponent<Button>();
        PageGroup.transform.FindChild("LEFT").GetComponent<Button>().navigation = lNav;

        Navigation rNav = PageGroup.transform.FindChild("RIGHT").GetComponent<Button>().navigation;
        rNav.selectOnUp = ItemList[row].transform.GetChild(idx).GetComponent<Button>();
        PageGroup.transform.FindChild("RIGHT").GetComponent<Button>().navigation = rNav;

        Navigation cbNav = this.gameObject.transform.FindChild("Panel").FindChild("OK").GetComponent<Button>().navigation;
        cbNav.selectOnUp = ItemList[row].transform.GetChild(idx).GetComponent<Button>();
        this.gameObject.transform.FindChild("Panel").FindChild("OK").GetComponent<Button>().navigation = cbNav;
    }

    private void updateItems(List<CountryCodeInfo> CodeTableCurrentPage)
    {

        int row = 0;
        int indexInRow = 0;

        clearItems();

        for (int i = 0; i < CodeTableCurrentPage.Count; i++)
        {
            // Maps the page index onto the grid: with 5 per row, i = 7 gives row 1, column 2.
            row = i / NumberOfItemInOneRow;
            indexInRow = i % NumberOfItemInOneRow;
            GameObject item = ItemList[row].transform.GetChild(indexInRow).gameObject;
            CountryCodeInfo dataItem = CodeTableCurrentPage[i];
            item.SetActive(true);
            item.transform.FindChild("Text").GetComponent<Text>().text = dataItem.Name;
            // Only the entry matching the stored code gets the semi-transparent normal colour;
            // clearItems restores the saved colours on the next redraw.
            if (mCountryCodeHandler.isCurrentSetting(dataItem))
            {
                PrintElrevanDebugTrace();
                ColorBlock cb = item.GetComponent<Button>().colors;
                cb.normalColor= new Color32(0, 255, 160, 127);
                item.GetComponent<Button>().colors = cb;
            }

        }

        // After the loop, row and indexInRow hold the last filled slot; for an empty page both
        // stay 0, so slot (0, 0) is used.
        updateNavForPageArrow(row, indexInRow);
    }

    private void UpdatePageIndicator()
    {
        Page.transform.GetChild(2).GetComponent<Text>().text = TotalPage.ToString();
        // Shows "0" as the current page when there are no pages, instead of 1.
        Page.transform.GetChild(0).GetComponent<Text>().text = (TotalPage > 0 ) ? (CurrentPage + 1).ToString() : "0";
    }

    public void testEditLineUpdateCode()
    {
        mCountryCodeHandler.AutoDetectCode();

        setPageToCodeNow();
        PageUpdate();
    }

    /// <summary>
    /// Stores the first table entry whose Name exactly equals the edit line text; with no match,
    /// the stored code is left unchanged.
    /// </summary>
    public void StoreCode()
    {

        string inputText = EditLineText.text;

        List<CountryCodeInfo> CodeTable = mCountryCodeHandler.CodeTable;

        PrintElrevanDebugTrace("table count:"+ CodeTable.Count);
        for(int i=0; i < CodeTable.Count; i++)
        {
            string CodeName = CodeTable[i].Name;
            if (CodeName.Equals(inputText))
            {
                PrintElrevanDebugTrace("EditLineText.text index is:" + i);
                mCountryCodeHandler.setCodeNow(i);
                break;
            }
        }
    }

    /// <summary>
    /// Same lookup as above, but using the given name instead of the edit line text.
    /// </summary>
    public void StoreCode(string name)
    {
        

        List<CountryCodeInfo> CodeTable = mCountryCodeHandler.CodeTable;

        PrintElrevanDebugTrace("table count:" + CodeTable.Count);
        for (int i = 0; i < CodeTable.Count; i++)
        {
            string CodeName = CodeTable[i].Name;
            if (CodeName.Equals(name))
            {
                PrintElrevanDebugTrace("EditLineText.text index is:" + i);
                mCountryCodeHandler.setCodeNow(i);
                break;
            }
        }
    }

    /// <summary>
    /// Reads the clicked button's label, stores the matching code and redraws, so the highlight and
    /// the edit line move to it.
    /// </summary>
    public void CodeSelect(GameObject obj)
    {
 
        string name = obj.transform.FindChild("Text").GetComponent<Text>().text;
        PrintElrevanDebugTrace("name:"+name);
        StoreCode(name);
        EditLineText.text = name;
        PageUpdate();
    }

    /// <summary>
    /// Wraps around: with 3 pages, PREV on page 0 goes to page 2 and NEXT on page 2 goes to page 0.
    /// Any other direction leaves the page as it is but still redraws.
    /// </summary>
    public void PageMove(PageDirection page)
    {
        PrintElrevanDebugTrace("page move to:" + page);
        if (page == PageDirection.PREV)
        {
            if (isAtFirstPage())
                CurrentPage = TotalPage- 1;
            else
                CurrentPage--;
        }
        else if(page == PageDirection.NEXT)
        {
            if (isAtFinalPage())
                CurrentPage = 0;
            else
                CurrentPage++;
        }

        PageUpdate();

    }









    #region elrevan_function

    void PrintElrevanDebugTrace(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
        {
            // Depth 2 skips GetLineNumber or GetMethod and this method, so the log names the
            // method that called the trace.
            UnityEngine.Debug.Log("elrevan_tag " +
                this.GetTypeName() + "#" + GetLineNumber(2)+" "+GetMethod(2)+ " " + message);
        }
    }

    void PrintElrevanDebugError(string message = "")
    {
        UnityEngine.Debug.Log("elrevan_tag ERROR " +
                this.GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }

    void PrintElrevanDebug( string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
        {
            UnityEngine.Debug.Log("elrevan_tag " + message);
        }
    }

   
    string GetMethod(int depth)
    {
        return new StackTrace(true).GetFrame(depth).GetMethod().Name;
    }
    

    string GetTypeName()
    {
        return this.GetType().ToString();
    }
    
    int GetLineNumber(int depth)
    {

        return new StackTrace(true).GetFrame(depth).GetFileLineNumber();
    }
#endregion
}

/// <summary>
/// Code and display name pair; the button labels and the StoreCode lookups both use Name.
/// </summary>
public class CountryCodeInfo
{
    public string Code;
    public string Name;

    public CountryCodeInfo(string code, string name)
    {
        this.Code = code;
        this.Name = name;
    }
}
