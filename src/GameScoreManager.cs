/*
 * Keeps the score of the current game and turns it into records: a best score per status, a
 * five-entry high-score table and a tally of status-0 games in a row. All of these are saved in
 * PlayerPrefs and drawn as two side columns with IMGUI. Other code runs a game by calling
 * GameReset, then GameDelete and GameTurn while it plays, then GameEnd with a status index from 0
 * to 6. A game left running when GameReset is called again is recorded with status 6. TestRecord
 * is the only place records change, and it marks the changed rows so OnGUI can highlight them and
 * briefly force the detail panels open.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class GameScoreManager : MonoBehaviour
{
    public Texture2D itsCertification1Picture;
    public Texture2D itsCertification2Picture;
    public Texture2D itsSepalatorPicture;
    public GUIStyle itsHeaderStyle;
    public GUIStyle itsTitleStyle;
    public GUIStyle itsScoreStyle;
    public GUIStyle itsCurrentStyle;
    public GUIStyle itsToggleStyle;
    /// <summary>
    /// Holds -2 before the first GameReset, when nothing is drawn, and -1 while a game is running.
    /// After GameEnd it holds the status index passed in, and the score methods act only while it
    /// is negative.
    /// </summary>
    private int itsGameStatus;
    private int itsGameScore;
    /// <summary>
    /// Best score for each of the seven status indexes; itsStatusLabel gives the row text for each
    /// index.
    /// </summary>
    private int[] itsGameRecord;
    /// <summary>
    /// High-score table, best first; itsTopStatus holds the status of each entry, and an unused
    /// slot has score 0 and status 6.
    /// </summary>
    private int[] itsTopRecord;
    private int[] itsTopStatus;
    private bool itsCertification1;
    private bool itsCertification2;
    /// <summary>
    /// Counts status-0 games in a row, and itsContinuousScore sums their scores; the Max and Record
    /// fields keep the highest value each has reached.
    /// </summary>
    private int itsContinuousClear;
    private int itsContinuousMax;
    private int itsContinuousScore;
    private int itsContinuousRecord;
    /// <summary>
    /// Row last set in itsGameRecord (1) and in itsTopRecord (2) by TestRecord, or -1 for none; it
    /// is drawn with itsCurrentStyle until the next GameReset.
    /// </summary>
    private int itsCurrentRecord1;
    private int itsCurrentRecord2;
    private string[] itsGameRecordKey;
    private string[] itsTopRecordKey;
    private string[] itsTopStatusKey;
    private string[] itsStatusLabel;
    private bool isRecordDetail;
    /// <summary>
    /// Set for three seconds by ForceDetail so the detail panels show even when the player has
    /// hidden them; the ForceCurrent fields keep the rows to highlight during that time.
    /// </summary>
    private bool isForceDetail;
    private int itsForceCurrent1;
    private int itsForceCurrent2;
    private Matrix4x4 itsGuiMatrix;
    public virtual void  Awake()
    {
        itsGameStatus = -2;
        itsGameScore = 0;
        itsCurrentRecord1 = -1;
        itsCurrentRecord2 = -1;
        isForceDetail = false;
        itsForceCurrent1 = -1;
        itsForceCurrent2 = -1;
        itsGameRecord = new int[7];
        itsTopRecord = new int[5];
        itsTopStatus = new int[5];
        itsGameRecordKey = new string[7];
        itsGameRecordKey[0] = "GameRecord0";
        itsGameRecordKey[1] = "GameRecord1";
        itsGameRecordKey[2] = "GameRecord2";
        itsGameRecordKey[3] = "GameRecord3";
        itsGameRecordKey[4] = "GameRecord4";
        itsGameRecordKey[5] = "GameRecord5";
        itsGameRecordKey[6] = "GameRecord6";
        itsTopRecordKey = new string[5];
        itsTopRecordKey[0] = "TopRecord1";
        itsTopRecordKey[1] = "TopRecord2";
        itsTopRecordKey[2] = "TopRecord3";
        itsTopRecordKey[3] = "TopRecord4";
        itsTopRecordKey[4] = "TopRecord5";
        itsTopStatusKey = new string[5];
        itsTopStatusKey[0] = "TopStatus1";
        itsTopStatusKey[1] = "TopStatus2";
        itsTopStatusKey[2] = "TopStatus3";
        itsTopStatusKey[3] = "TopStatus4";
        itsTopStatusKey[4] = "TopStatus5";
        itsStatusLabel = new string[7];
        itsStatusLabel[0] = "完成";
        itsStatusLabel[1] = "残１";
        itsStatusLabel[2] = "残２";
        itsStatusLabel[3] = "残３";
        itsStatusLabel[4] = "残４";
        itsStatusLabel[5] = "残５";
        itsStatusLabel[6] = "失敗";
    }


    public virtual void  Start()
    {
        // A missing "ContClear" key marks a first run, and then every key is seeded. Score keys
        // start at 0 and top-table status keys at 6, so empty slots rank below any real entry.
        if(!PlayerPrefs.HasKey("ContClear"))
        {
        PlayerPrefs.SetInt(itsGameRecordKey[0],0);
        PlayerPrefs.SetInt(itsGameRecordKey[1],0);
        PlayerPrefs.SetInt(itsGameRecordKey[2],0);
        PlayerPrefs.SetInt(itsGameRecordKey[3],0);
        PlayerPrefs.SetInt(itsGameRecordKey[4],0);
        PlayerPrefs.SetInt(itsGameRecordKey[5],0);
        PlayerPrefs.SetInt(itsGameRecordKey[6],0);
        PlayerPrefs.SetInt(itsTopRecordKey[0],0);
        PlayerPrefs.SetInt(itsTopRecordKey[1],0);
        PlayerPrefs.SetInt(itsTopRecordKey[2],0);
        PlayerPrefs.SetInt(itsTopRecordKey[3],0);
        PlayerPrefs.SetInt(itsTopRecordKey[4],0);
        PlayerPrefs.SetInt(itsTopStatusKey[0],6);
        PlayerPrefs.SetInt(itsTopStatusKey[1],6);
        PlayerPrefs.SetInt(itsTopStatusKey[2],6);
        PlayerPrefs.SetInt(itsTopStatusKey[3],6);
        PlayerPrefs.SetInt(itsTopStatusKey[4],6);
        PlayerPrefs.SetInt("Cert1",0);
        PlayerPrefs.SetInt("Cert2",0);
        PlayerPrefs.SetInt("ContClear",0);
        PlayerPrefs.SetInt("ContMax",0);
        PlayerPrefs.SetInt("ContScore",0);
        PlayerPrefs.SetInt("ContRecord",0);
        PlayerPrefs.SetInt("RecordDetail",1);
        }

        // The defaults passed to GetInt match the seeded values, so loading gives the same result
        // whether or not seeding ran.
        itsGameRecord[0] = PlayerPrefs.GetInt(itsGameRecordKey[0],0);
        itsGameRecord[1] = PlayerPrefs.GetInt(itsGameRecordKey[1],0);
        itsGameRecord[2] = PlayerPrefs.GetInt(itsGameRecordKey[2],0);
        itsGameRecord[3] = PlayerPrefs.GetInt(itsGameRecordKey[3],0);
        itsGameRecord[4] = PlayerPrefs.GetInt(itsGameRecordKey[4],0);
        itsGameRecord[5] = PlayerPrefs.GetInt(itsGameRecordKey[5],0);
        itsGameRecord[6] = PlayerPrefs.GetInt(itsGameRecordKey[6],0);
        itsTopRecord[0] = PlayerPrefs.GetInt(itsTopRecordKey[0],0);
        itsTopRecord[1] = PlayerPrefs.GetInt(itsTopRecordKey[1],0);
        itsTopRecord[2] = PlayerPrefs.GetInt(itsTopRecordKey[2],0);
        itsTopRecord[3] = PlayerPrefs.GetInt(itsTopRecordKey[3],0);
        itsTopRecord[4] = PlayerPrefs.GetInt(itsTopRecordKey[4],0);
        itsTopStatus[0] = PlayerPrefs.GetInt(itsTopStatusKey[0],6);
        itsTopStatus[1] = PlayerPrefs.GetInt(itsTopStatusKey[1],6);
        itsTopStatus[2] = PlayerPrefs.GetInt(itsTopStatusKey[2],6);
        itsTopStatus[3] = PlayerPrefs.GetInt(itsTopStatusKey[3],6);
        itsTopStatus[4] = PlayerPrefs.GetInt(itsTopStatusKey[4],6);
        itsCertification1 = 0 < PlayerPrefs.GetInt("Cert1",0);
        itsCertification2 = 0 < PlayerPrefs.GetInt("Cert2",0);
        itsContinuousClear = PlayerPrefs.GetInt("ContClear",0);
        itsContinuousMax = PlayerPrefs.GetInt("ContMax",0);
        itsContinuousScore = PlayerPrefs.GetInt("ContScore",0);
        itsContinuousRecord = PlayerPrefs.GetInt("ContRecord",0);
        isRecordDetail = 0 < PlayerPrefs.GetInt("RecordDetail",1);

        // The GUI matrix is computed once here; ChangeGuiMatrix can replace it later.
        itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero,1,0);
    }


    public virtual void  OnGUI()
    {
        int theRow;
        // Nothing is drawn until the first GameReset moves the status off -2.
        if(-2 < itsGameStatus)
        {
        GUI.matrix = itsGuiMatrix;
        GUI.BeginGroup(new Rect(20f,30f,90f,440f),string.Empty);
            GUI.Label(new Rect(0f,0f,90f,25f),"連勝",itsTitleStyle);
            GUI.Label(new Rect(0f,0f,90f,25f),itsContinuousClear.ToString(),itsScoreStyle);
            GUI.Label(new Rect(0f,40f,90f,25f),"記録",itsTitleStyle);
            GUI.Label(new Rect(0f,40f,90f,25f),itsContinuousMax.ToString(),itsScoreStyle);
            // The overall block appears only once a streak score has been recorded.
            if(0 < itsContinuousRecord)
            {
            GUI.Label(new Rect(0f,365f,90f,25f),"総合成績",itsHeaderStyle);
            GUI.DrawTexture(new Rect(-3f,398f,96f,32f),itsSepalatorPicture);
            GUI.Label(new Rect(0f,390f,90f,25f),itsContinuousScore.ToString(),itsScoreStyle);
            GUI.Label(new Rect(0f,415f,90f,25f),itsContinuousRecord.ToString(),itsScoreStyle);
            }
        GUI.EndGroup();
        GUI.BeginGroup(new Rect(530f,30f,90f,440f),string.Empty);
            GUI.Label(new Rect(0f,0f,90f,25f),"得点",itsTitleStyle);
            GUI.Label(new Rect(0f,0f,90f,25f),itsGameScore.ToString(),itsScoreStyle);
            GUI.Label(new Rect(0f,40f,90f,25f),"記録",itsHeaderStyle);
            // While an object tagged "OverlayPlane" exists, the short-circuit skips the toggle
            // entirely, so the setting can't change under an overlay. GUI.Toggle returns the new
            // state, so a value that differs from isRecordDetail means a click, and the flipped
            // setting is saved at once.
            if(!GameObject.FindWithTag("OverlayPlane") && GUI.Toggle(new Rect(5f,44f,15f,15f),isRecordDetail,string.Empty,itsToggleStyle)!=isRecordDetail)
            {
            isRecordDetail = !isRecordDetail;
            PlayerPrefs.SetInt("RecordDetail",isRecordDetail?1:0);
            PlayerPrefs.Save();
            }
            if(isRecordDetail || isForceDetail)
            {
            // Draws seven per-status rows at y = 65 + 25 * row, so row 6 starts at 215, above the
            // high-score header at 255.
            for(theRow = 0; theRow < 7; theRow++)
            {
                GUI.Label(new Rect(0f,65f + theRow * 25,90f,25f),itsStatusLabel[theRow],itsTitleStyle);
                if(theRow == itsCurrentRecord1 || theRow == itsForceCurrent1)
                    GUI.Label(new Rect(0f,65f + theRow * 25,90f,25f),itsGameRecord[theRow].ToString(),itsCurrentStyle);
                else
                    GUI.Label(new Rect(0f,65f + theRow * 25,90f,25f),itsGameRecord[theRow].ToString(),itsScoreStyle);
            }
        GUI.Label(new Rect(0f,255f,90f,25f),"高得点",itsHeaderStyle);
        // Draws five ranked rows from y = 280; a slot with score 0 shows a dash instead of a
        // status and score.
        for(theRow = 0; theRow < 5; theRow++)
            if(0 < itsTopRecord[theRow])
            {
                GUI.Label(new Rect(0f,280f + theRow * 25,90f,25f),itsStatusLabel[itsTopStatus[theRow]],itsTitleStyle);
                if(theRow == itsCurrentRecord2 || theRow == itsForceCurrent2)
                    GUI.Label(new Rect(0f,280f + theRow * 25,90f,25f),itsTopRecord[theRow].ToString(),itsCurrentStyle);
                else
                    GUI.Label(new Rect(0f,280f + theRow * 25,90f,25f),itsTopRecord[theRow].ToString(),itsScoreStyle);
            }
            else
                GUI.Label(new Rect(0f,280f + theRow * 25,90f,25f),"-",itsHeaderStyle);
            }
        // Drawn only after TestRecord has granted the first certification.
        if(itsCertification1)
            GUI.Label(new Rect(60f,415f,24f,24f),itsCertification1Picture);
        GUI.EndGroup();
        }
    }


    public virtual void  GameReset()
    {
        // A game still running when a new one starts is recorded with status 6 before its score is
        // cleared.
        if(itsGameStatus < 0)
            TestRecord(itsGameScore,6);
        itsGameStatus = -1;
        itsGameScore = 0;
        itsCurrentRecord1 = -1;
        itsCurrentRecord2 = -1;
    }


    public virtual void  GameEnd( int theStatus )
    {
        // Negative statuses are ignored; once a status is set, GameDelete and GameTurn stop
        // changing the score.
        if(0 <= theStatus)
        {
            itsGameStatus = theStatus;
            TestRecord(itsGameScore,itsGameStatus);
        }
    }


    public virtual void  GameDelete( int theCount )
    {
        // Each removal adds the count squared, so clearing 3 at once gives 9 points but clearing
        // them one at a time gives 3.
        if(itsGameStatus < 0)
            itsGameScore += theCount * theCount;
    }


    public virtual void  GameTurn()
    {
        // Each turn costs one point, so the score can fall below zero; TestRecord ignores scores
        // that are not positive.
        if(itsGameStatus < 0)
            itsGameScore--;
    }


    /// <summary>
    /// Only a positive score changes anything. The per-status best is replaced when beaten, and the
    /// score is then bubbled up the high-score table from the bottom slot. Status 0 extends the
    /// streak and any other status resets it. PlayerPrefs.Save runs once at the end, and only if
    /// something changed.
    /// </summary>
    private void TestRecord( int theScore, int theStatus )
    {
        int theSlot;
        bool isChanged;
        bool isCertified;
        if(0 < theScore)
        {
            isChanged = false;
            if(itsGameRecord[theStatus] < theScore)
            {
                itsGameRecord[theStatus] = theScore;
                PlayerPrefs.SetInt(itsGameRecordKey[theStatus],theScore);
                itsCurrentRecord1 = theStatus;
                isChanged = true;
            }
            // Entries rank by score * 10 - status, so a higher score wins and equal scores are
            // ordered by lower status: 120 at status 0 gives 1200 and beats 120 at status 2 at
            // 1198. Walking up from slot 4, each beaten entry moves down one slot and the new
            // score takes its place, while the old slot-4 entry falls off. With 500, 400, 300,
            // 200, 100 and a new 350 at status 0, the loop stops at 400, leaving 500, 400, 350,
            // 300, 200 and itsCurrentRecord2 = 2.
            theSlot = 4;
            while(0 <= theSlot)
            {
                if(itsTopRecord[theSlot] * 10 - itsTopStatus[theSlot] < theScore * 10 - theStatus)
                {
                    if(theSlot < 4)
                    {
                        itsTopRecord[theSlot + 1] = itsTopRecord[theSlot];
                        itsTopStatus[theSlot + 1] = itsTopStatus[theSlot];
                        PlayerPrefs.SetInt(itsTopRecordKey[theSlot + 1],itsTopRecord[theSlot]);
                        PlayerPrefs.SetInt(itsTopStatusKey[theSlot + 1],itsTopStatus[theSlot]);
                    }
                    itsTopRecord[theSlot] = theScore;
                    itsTopStatus[theSlot] = theStatus;
                    PlayerPrefs.SetInt(itsTopRecordKey[theSlot],theScore);
                    PlayerPrefs.SetInt(itsTopStatusKey[theSlot],theStatus);
                    itsCurrentRecord2 = theSlot;
                    isChanged = true;
                }
                else
                {
                    break;
                }
                theSlot--;
            }
            if(isChanged)
            {
            // The first certification needs all five table entries at 1000 or more, each with
            // status 0; once granted it is never cleared here.
            if(!itsCertification1)
            {
            isCertified = true;
            for(theSlot = 0; theSlot < 5; theSlot++)
                if(itsTopRecord[theSlot] < 1000 || 0 < itsTopStatus[theSlot])
                    isCertified = false;
            if(isCertified)
            {
            itsCertification1 = true;
            PlayerPrefs.SetInt("Cert1",1);
            }
            }
            StartCoroutine(ForceDetail());
            }
            // Any status other than 0 breaks the streak, but the reset runs only when a streak is
            // in progress, so Save is not triggered without a change.
            if(0 < theStatus)
            {
            if(0 < itsContinuousClear)
            {
            itsContinuousClear = 0;
            itsContinuousScore = 0;
            PlayerPrefs.SetInt("ContClear",0);
            PlayerPrefs.SetInt("ContScore",0);
            isChanged = true;
            }
            }
        else
        {
        // Status 0 extends the streak and adds this score to its running total, raising the stored
        // maximums when they are passed.
        itsContinuousClear++;
        PlayerPrefs.SetInt("ContClear",itsContinuousClear);
        if(itsContinuousMax < itsContinuousClear)
        {
            itsContinuousMax = itsContinuousClear;
            PlayerPrefs.SetInt("ContMax",itsContinuousMax);
        }
        itsContinuousScore += theScore;
        PlayerPrefs.SetInt("ContScore",itsContinuousScore);
        if(itsContinuousRecord < itsContinuousScore)
        {
            itsContinuousRecord = itsContinuousScore;
            PlayerPrefs.SetInt("ContRecord",itsContinuousRecord);
        }
        isChanged = true;
        }
        if(isChanged)
        PlayerPrefs.Save();
    }
    }


    /// <summary>
    /// Copies the highlighted rows at start so they show for three seconds even if detail view is
    /// off, then clears the force state.
    /// </summary>
    private IEnumerator ForceDetail() {
        isForceDetail = true;
        itsForceCurrent1 = itsCurrentRecord1;
        itsForceCurrent2 = itsCurrentRecord2;
        yield return new WaitForSeconds(3f);
        isForceDetail = false;
        itsForceCurrent1 = -1;
        itsForceCurrent2 = -1;
    }



    /// <summary>
    /// Lets other code check whether the first certification has been earned.
    /// </summary>
    public virtual bool RefCertification1()
    {
        return itsCertification1;
    }


    public virtual void  ChangeGuiMatrix( Matrix4x4 theGuiMatrix )
    {
        itsGuiMatrix = theGuiMatrix;
    }
}
