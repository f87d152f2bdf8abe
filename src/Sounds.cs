/*
 * Loads replacement sound clips named in an XML manifest and keeps them as AudioClips keyed by tag
 * in dict_DownLoadFiles, which UIAudioController reads to swap its background track. StartProcess
 * runs ParseAudioDetails before StartDownload because the download step only fetches files whose
 * names the parse step put into dict_AudioToReplace. CheckForOldData instead rebuilds both
 * dictionaries from a manifest and clips cached earlier under persistentDataPath/Sounds. The
 * coroutines are started by name as a string, so renaming one breaks its StartCoroutine call
 * without a compile error.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LocaleData : ScriptableObject
{
    public List<Locale> LocaleManagerData = new List<Locale>();
}

public class AudioReplaceManager : Singleton<AudioReplaceManager>
{
    [System.NonSerialized]
    public Text replace_text;
    [System.NonSerialized]
    public Button ReplaceBtn;
    /// <summary>
    /// This is not reset before a fetch, so a failed manifest download leaves the previous manifest
    /// in use.
    /// </summary>
    XDocument AudioDetail;
    string Soundpath = "http://203.0.113.10/APKs/TestSounds_Unity/WordSearch/";
    /// <summary>
    /// Maps each tag to a file name without its extension; for example, bg_new.wav matches the
    /// value bg_new once ".wav" is stripped.
    /// </summary>
    public Dictionary<string, string> dict_AudioToReplace = new Dictionary<string, string>();

    /// <summary>
    /// EnableBGSoundForUI looks this up by the name of its current clip, so a tag only takes effect
    /// when it equals that name.
    /// </summary>
    public Dictionary<string, AudioClip> dict_DownLoadFiles = new Dictionary<string, AudioClip>();
    void OnEnable()
    {
        // Removes the whole GameObject each time this component is enabled.
        Destroy(gameObject);
    }
    bool FileExist(string fileName)
    {
        return File.Exists(Application.persistentDataPath + "/Sounds/" + fileName);
    }

    /// <summary>
    /// Acts only when the Sounds folder and its cached AudioDetails.xml both exist, and it does not
    /// clear the dictionaries first.
    /// </summary>
    IEnumerator CheckForOldData()
    {
        DirectoryInfo dectInfo = new DirectoryInfo(Application.persistentDataPath + "/Sounds");
        if (dectInfo.Exists)
        {
            if (FileExist("AudioDetails.xml"))
            {
                byte[] bytes = File.ReadAllBytes(Application.persistentDataPath + "/Sounds/AudioDetails.xml");
                string strTemp = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                AudioDetail = XDocument.Parse(strTemp);
                if (AudioDetail != null)
                {
                    // Each audio element needs both attributes; if one is missing, Attribute
                    // returns null and reading Value throws.
                    List<XElement> Taglist = AudioDetail.Root.Elements("audio").ToList();

                    foreach (XElement o in Taglist)
                    {
                        if (!dict_AudioToReplace.ContainsKey(o.Attribute("tag").Value))
                        {
                            dict_AudioToReplace.Add(o.Attribute("tag").Value, o.Attribute("audioToReplace").Value);
                        }
                    }

                    // Loads the cached files one at a time, each waiting for the previous one; if
                    // two tags share a file, the lookup below gives the clip only to the first
                    // tag.
                    foreach (var pairValue in dict_AudioToReplace.Values.ToList())
                    {
                        yield return StartCoroutine("DownLoadAudioFromDataPath", pairValue);
                    }
                }
            }
        }
    }

    IEnumerator DownLoadAudioFromDataPath(string fileName)
    {
        // A name such as bg_new becomes bg_new.wav, while a name that already contains ".wav"
        // anywhere is left as it is.
        fileName = fileName.Contains(".wav") ? fileName : fileName + ".wav";
        WWW www = new WWW("file:///" + Application.persistentDataPath + "/Sounds/" + fileName);
        yield return www;
        if (www.error == null)
        {
            string tempFileName = fileName.Replace(".wav", string.Empty);
            if (dict_AudioToReplace.ContainsValue(tempFileName))
            {
                string key = dict_AudioToReplace.Where(o => o.Value == tempFileName).FirstOrDefault().Key;

                if (!dict_DownLoadFiles.ContainsKey(key))
                {
                    dict_DownLoadFiles.Add(key, www.GetAudioClip(false, true));
                }
            }
        }
    }

    public void StartReplacingAudio()
    {
    }

    /// <summary>
    /// The replace button stays locked until both steps have finished.
    /// </summary>
    IEnumerator StartProcess()
    {
        if (ReplaceBtn != null)
        {
            ReplaceBtn.interactable = false;
        }
        yield return StartCoroutine("ParseAudioDetails");
        yield return StartCoroutine("StartDownload", Soundpath);
        if (ReplaceBtn != null)
        {
            ReplaceBtn.interactable = true;
        }
    }

    IEnumerator ParseAudioDetails()
    {
        // Clearing both dictionaries and deleting the folder keeps a new run from mixing with the
        // clips or files of the previous one.
        dict_AudioToReplace.Clear();
        dict_DownLoadFiles.Clear();
        if (replace_text != null)
        {
            replace_text.text = "Start Replacing....";
        }
        DirectoryInfo DireInfo = new DirectoryInfo(Application.persistentDataPath + "/Sounds");
        if (DireInfo.Exists)
        {
            Directory.Delete(Application.persistentDataPath + "/Sounds", true);
        }
        yield return new WaitForEndOfFrame();
        DireInfo.Create();
        WWW w = new WWW(Soundpath + "AudioDetails.xml");
        yield return w;
        if (w.error == null)
        {
            byte[] bytes = w.bytes;
            string strTemp = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            AudioDetail = XDocument.Parse(strTemp);
            // Caching the raw manifest lets CheckForOldData rebuild the tag map later without the
            // server.
            File.WriteAllBytes(Application.persistentDataPath + "/Sounds/" + "AudioDetails.xml", bytes);
        }
        if (AudioDetail != null)
        {
            List<XElement> Taglist = AudioDetail.Root.Elements("audio").ToList();
            foreach (XElement o in Taglist)
            {
                if (!dict_AudioToReplace.ContainsKey(o.Attribute("tag").Value))
                {
                    dict_AudioToReplace.Add(o.Attribute("tag").Value, o.Attribute("audioToReplace").Value);
                }
            }
        }
    }

    /// <summary>
    /// The listing page is read synchronously before the first yield, so the frame waits until the
    /// whole page arrives.
    /// </summary>
    IEnumerator StartDownload(string url)
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
        HttpWebResponse Responce = (HttpWebResponse)request.GetResponse();
        StreamReader reader = new StreamReader(Responce.GetResponseStream());
        string html = reader.ReadToEnd();
        reader.Close();
        Responce.Close();
        // The text of each quoted match, with double quotes removed, becomes a candidate file name
        // below.
        Regex regex = new Regex("<a [^>]*href=(?:'(?<href>.*?)')|(?:\"(?<href>.*?)\")", RegexOptions.IgnoreCase);
        MatchCollection matches = regex.Matches(html);
        yield return new WaitForSeconds(0.0f);

        if (matches.Count > 0)
        {
            foreach (Match match in matches)
            {
                if (match.Success)
                {
                    string fileToDownload = string.Empty;
                    if (match.ToString().Contains(".wav"))
                    {
                        fileToDownload = match.ToString().Replace("\"", string.Empty);
                    }
                    // Only names in the manifest are fetched: "bg_new.wav" becomes bg_new.wav, and
                    // bg_new must be a dictionary value.
                    if (fileToDownload != string.Empty && dict_AudioToReplace.ContainsValue(fileToDownload.Replace(".wav", string.Empty)))
                    {
                        yield return StartCoroutine(DownloadAudio(fileToDownload, url));
                    }
                }
            }
        }
    }
    IEnumerator DownloadAudio(string soundName, string path)
    {
        WWW www = new WWW(path + soundName);
        yield return www;
        if (www.error == null)
        {
            // The file is written before the tag check, so the cache keeps every successful
            // download even when its tag already has a clip.
            File.WriteAllBytes(Application.persistentDataPath + "/Sounds/" + soundName, www.bytes);
            if (dict_AudioToReplace.ContainsValue(soundName.Replace(".wav", string.Empty)))
            {
                string key = dict_AudioToReplace.Where(o => o.Value == soundName.Replace(".wav", string.Empty)).FirstOrDefault().Key;

                if (!dict_DownLoadFiles.ContainsKey(key))
                {
                    if (replace_text != null)
                    {
                        replace_text.text = replace_text.text + "\n" + soundName;
                    }
                    dict_DownLoadFiles.Add(key, www.GetAudioClip(false, true));
                }
            }
        }
        else if (replace_text != null)
        {
            // A failed download appends the error and the file name to the progress text and
            // writes no file.
            replace_text.text = replace_text.text + "\n" + www.error + " error " + soundName;
        }
    }
}
