/*
 * Covers the 640 by 480 GUI area with one window whose title is a fixed notice message in
 * itsNoticeStyle. The window holds a single small label, and ChangeGuiMatrix replaces the scaling
 * matrix.
 */
using UnityEngine;

[System.Serializable]
public class NoticePlaneAction : MonoBehaviour
{
    public GUIStyle itsNoticeStyle;
    private Matrix4x4 itsGuiMatrix;
    public virtual void  Start()
    {
        itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero,1,0);
    }


    public virtual void  OnGUI()
    {
        GUI.matrix = itsGuiMatrix;
        GUI.Window(0,new Rect(0f,0f,640f,480f),theID => WindowContents(),"終了しました。ページを閉じてください。",itsNoticeStyle);
    }


    private void WindowContents()
    {
        GUI.Label(new Rect(0f,0f,10f,10f),"!");
    }


    public virtual void  ChangeGuiMatrix( Matrix4x4 theGuiMatrix )
    {
        itsGuiMatrix = theGuiMatrix;
    }
}
