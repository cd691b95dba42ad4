using UnityEngine;
using System.Collections.Generic;

public class BonusGameplayScreen : Screen
{
    [SerializeField]
    private TextButton m_buttonPlay;

    public override void Start()
    {
        base.Start();
        ExtrasPanel.Initialize();

        m_buttonPlay.onMouseClick = (a) =>
        {
            if (GameState.Has("STANDART_GAME_HAS_COMPLETE"))
            {
                if (GameState.Has("COLLECTORS_GAME_HAS_COMPLETE"))
                {
                    string dialogName = App.isPhone ? "yesno_dialog_mobile" : "yesno_dialog";

                    RequestDialog<bool>.DoShow(dialogName, delegate(RequestDialog<bool> dialog)
                    {
                        if (dialog.result)
                        {
							List<string> stateNames = AchievementsScreen.GetStateNames();
							int mainIndex = AchievementsScreen.GetMainIndex();
							
                            GameState.Reset();
							
							AchievementsScreen.ResaveStates(mainIndex, stateNames);
							
                            GameState.Set("STANDART_GAME_HAS_COMPLETE", true);
							
                            GameState.Set("COLLECTORS_GAME_FIRST_IN", true);
                            GameState.Set("SHOW_SE_FINISHED_MESSAGE", true);
							
                            Profiles.current.lastLevel = string.Empty;
							Profiles.current.Save();
							
                            App.StartPlaying("101_laboratory");
                            Destroy(ExtrasPanel.instance.gameObject);
                        }
                    }, Localization.GetString("extra_reset_ce", "common")); 
                }
                else
                {
                    if (!GameState.Has("COLLECTORS_GAME_FIRST_IN"))
                    {
                        GameState.Set("COLLECTORS_GAME_FIRST_IN", true);
                        Profiles.current.lastLevel = string.Empty;
                        GameState.Remove("Diary_found");
                        Profiles.current.Save();
                    }

                    App.StartPlaying("101_laboratory");
                    Destroy(ExtrasPanel.instance.gameObject);
                }
            }
            else
            {
                MessageDialog.DoShow("message_dialog", Localization.GetString("extra_se_complete", "common"), null, 7f, 1f);                
            }
        };
    } //Start()
}

public class ConceptArtScreen : Screen
{
    [SerializeField]
    private Sprite m_bgButton;

    [SerializeField]
    private Button m_btnSave;

    [SerializeField]
    private ImageViewer m_viewer;

    public override void Start()
    {
        base.Start();

        ExtrasPanel.Initialize();

        if (Application.platform == RuntimePlatform.WindowsPlayer
            || Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.OSXPlayer
            || Application.platform == RuntimePlatform.OSXEditor)
        {
            m_btnSave.onMouseClick += OnSaveClick;
        }
        else
        {
            m_bgButton.Hide();
            m_btnSave.Hide();
        }
    }

    private void OnSaveClick(MouseResponder m)
    {
        try
        {
            Texture2D ci = m_viewer.CurrentImage.texture as Texture2D;
            string sourcePath = Application.dataPath + "/extra_data/concept/" + ci.name + ".jpg";
#if UNITY_EDITOR_WIN || UNITY_STANDALONE_WIN
            string delimiter = "\\";
#else
            string delimiter = @"/";
#endif
            string destPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures) + delimiter + ci.name + ".jpg";
            System.IO.File.Copy(sourcePath, destPath, true);

            destPath = CropPath(destPath, 35);
            MessageDialog.DoShow("message_dialog", Localization.GetString("SAVED_TO", "common") + "\n" + destPath, null, 8f, 1f);
        }
        catch (System.Exception e)
        {
            LOG.Log(e.ToString());
        }
    }

    private string CropPath(string path, int cropStep)
    {
        string delimiter = "/";

#if UNITY_EDITOR_WIN || UNITY_STANDALONE_WIN
        delimiter = @"\";
#endif

        if (path.Length > cropStep)
        {
            int index = path.IndexOf(delimiter);
            if (index == -1)
                return path;

            while (index < cropStep)
            {
                int tmp = path.IndexOf(delimiter, index + 1);
                if (tmp == -1)
                    break;

                if (tmp < cropStep)
                    index = tmp;
                else
                    break;
            }

            path = path.Substring(0, index + 1) + "\n" + CropPath(path.Substring(index + 1), cropStep);
        }

        return path;
    }
}
