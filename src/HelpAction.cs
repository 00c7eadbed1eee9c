/*
 * Shows a full-screen help window that pages through TextAsset texts, with top, previous, exit,
 * next and last buttons along the bottom. The buttons are drawn as inert images for the first 0.3
 * seconds after Start. Exit removes the object after a further 0.3 seconds. The current page is
 * static, so a later help window reopens on the page last viewed.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class HelpAction : MonoBehaviour
{
    public TextAsset[] itsHelpTexts;
    public GUIStyle itsHelpStyle;
    public GUIStyle itsPageLtStyle;
    public GUIStyle itsPageRtStyle;
    public GUIStyle itsTopBtnStyle;
    public GUIStyle itsPrevBtnStyle;
    public GUIStyle itsExitBtnStyle;
    public GUIStyle itsNextBtnStyle;
    public GUIStyle itsLastBtnStyle;
    public Texture2D itsTopBtnTexture;
    public Texture2D itsPrevBtnTexture;
    public Texture2D itsExitBtnTexture;
    public Texture2D itsNextBtnTexture;
    public Texture2D itsLastBtnTexture;
    /// <summary>
    /// Static, so it outlives the destroyed object and is shared by every instance.
    /// </summary>
    private static int itsCurrentPage = 0;
    private string[] itsHelpString;
    private string[] itsPageRtString;
    private string itsPageLtString;
    private int itsHelpTextBorder;
    private bool isOperationAvail;
    private Matrix4x4 itsGuiMatrix;
    public virtual void  Awake()
    {
        // Copies each page's text once and prebuilds its "n / total" label, so page 2 of 5 shows
        // "2 / 5".
        int thePageCount = itsHelpTexts.Length;
        itsHelpString = new string[thePageCount];
        itsPageRtString = new string[thePageCount];
        for(int thePage = 0; thePage < thePageCount; thePage++)
        {
            itsHelpString[thePage] = itsHelpTexts[thePage].text;
            itsPageRtString[thePage] = (thePage + 1) + " / " + thePageCount;
        }
        itsPageLtString = "page -";
        // Index of the last page; the next and last buttons are active only below it.
        itsHelpTextBorder = thePageCount - 1;
        isOperationAvail = false;
    }


    /// <summary>
    /// Runs as a coroutine, so the buttons become active only 0.3 seconds after the window first
    /// appears; until then HelpWindowContents draws them as plain textures.
    /// </summary>
    public virtual IEnumerator Start() {
        itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero,1,0);
        yield return new WaitForSeconds(0.3f);
        isOperationAvail = true;
    }


    public virtual void  OnGUI()
    {
        GUI.matrix = itsGuiMatrix;
        // Passes the page text as the window title, shown through itsHelpStyle; HelpWindowContents
        // draws the page labels and buttons.
        GUI.Window(0,new Rect(0f,0f,640f,480f),HelpWindowContents,itsHelpString[itsCurrentPage],itsHelpStyle);
    }


    private void HelpWindowContents( int theID )
    {
        GUI.Label(new Rect(25f,440f,61f,30f),itsPageLtString,itsPageLtStyle);
        GUI.Label(new Rect(25f,440f,61f,30f),itsPageRtString[itsCurrentPage],itsPageRtStyle);
        // Before activation and after exit, all five buttons are drawn as textures only, so no
        // click can change the page.
        if(isOperationAvail)
        {
            // On the first page, previous and top are shown as disabled textures; next and last
            // are handled the same way on the last page.
            if(0 < itsCurrentPage)
            {
                if(GUI.Button(new Rect(240f,440f,50f,30f),string.Empty,itsPrevBtnStyle))
                    itsCurrentPage--;
                if(GUI.Button(new Rect(185f,440f,50f,30f),string.Empty,itsTopBtnStyle))
                    itsCurrentPage = 0;
            }
            else
            {
                GUI.DrawTexture(new Rect(240f,440f,50f,30f),itsPrevBtnTexture);
                GUI.DrawTexture(new Rect(185f,440f,50f,30f),itsTopBtnTexture);
            }
            if(itsCurrentPage < itsHelpTextBorder)
            {
                if(GUI.Button(new Rect(350f,440f,50f,30f),string.Empty,itsNextBtnStyle))
                    itsCurrentPage++;
                if(GUI.Button(new Rect(405f,440f,50f,30f),string.Empty,itsLastBtnStyle))
                    itsCurrentPage = itsHelpTextBorder;
            }
            else
            {
                GUI.DrawTexture(new Rect(350f,440f,50f,30f),itsNextBtnTexture);
                GUI.DrawTexture(new Rect(405f,440f,50f,30f),itsLastBtnTexture);
            }
            if(GUI.Button(new Rect(295f,440f,50f,30f),string.Empty,itsExitBtnStyle))
            {
                // Clearing the flag turns the buttons back into textures for the 0.3 seconds
                // before the object is destroyed.
                isOperationAvail = false;
                Destroy(gameObject,0.3f);
            }
        }
        else
        {
            GUI.DrawTexture(new Rect(185f,440f,50f,30f),itsTopBtnTexture);
            GUI.DrawTexture(new Rect(240f,440f,50f,30f),itsPrevBtnTexture);
            GUI.DrawTexture(new Rect(295f,440f,50f,30f),itsExitBtnTexture);
            GUI.DrawTexture(new Rect(350f,440f,50f,30f),itsNextBtnTexture);
            GUI.DrawTexture(new Rect(405f,440f,50f,30f),itsLastBtnTexture);
        }
    }


    public virtual void  ChangeGuiMatrix( Matrix4x4 theGuiMatrix )
    {
        itsGuiMatrix = theGuiMatrix;
    }
}
