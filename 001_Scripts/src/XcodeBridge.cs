/*
 * Wraps native dialogs, URL and e-mail pages, orientation and an options menu in C# methods that
 * call through an AndroidJavaObject, which Awake creates only on Android. On any other platform
 * the bridge stays null, so the private helpers throw, and the public wrappers catch, log a
 * warning and return -1 or false. Each dialog gets an increasing id, stored with its type and
 * callback in result_array. The native side later reports the button through one of two
 * MessageResult entry points, which find the entry by id, convert the button to an
 * XcodeMessageResult, run the callback and drop the entry. A rating prompt built on these dialogs
 * stores the user's answer in PlayerPrefs.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A pending dialog: the id returned to the caller, the type used to decode the button number, and
/// the callback to run.
/// </summary>
internal struct XcodeEventPair {
    public int index;
    public XcodeMessageType type;
    public XcodeBridge.HandleMessageResult OnMessageResult;
}

/// <summary>
/// Values start at 1 and count up in order. The Android path casts the native button number
/// straight to this enum, so the numbering must stay fixed.
/// </summary>
public enum XcodeMessageResult {
    OK = 1,
    Cancel,
    Retry,
    Yes,
    No,
    Sure,
    Later,
    Never,
    CustomCancel,
    CustomButton1,
    CustomButton2,
    EndWaiting,
    WithTextCancel,
    WithTextButton1,
    WithTextButton2    
}

/// <summary>
/// Numbered from 1. The int value is what ShowMessageBox sends to the native side.
/// </summary>
public enum XcodeMessageType {
    YesNo = 1,
    OKCancel,
    RetryCancel,
    OK,
    SureLater,
    NeverLater,
    NeverSureLater,
    Waiting,
    Custom,
    CustomWithInput
}

public class XcodeBridge : MonoBehaviour {
        
    /// <summary>
    /// Closes the message.
    /// </summary>
    /// <param name="msgid">Message identifier.</param>
    /// <param name="button">Use -1 to close all messages or othe int to close only the specific one. (Except Android =x)</param>
    public void CloseMessage(int msgid, int button) {
        try {
            __close_msgbox(msgid, button);
        } catch (Exception ex) {
            Debug.LogWarning(ex.Message);
        }
    }
    
    public void OpenURL(string url, string title, Rect window) {
        try {
            // The casts truncate the Rect components to int, so 10.7 becomes 10.
            __openURL(url, title, (int)window.x, (int)window.y, (int)window.width, (int)window.height);
        } catch (Exception ex){
            Debug.LogWarning(ex.Message);
        }
    }
    
    #region C# <-> iOS/Android_Platform_Specific_Functions
    /// <summary>
    /// Stays null unless Awake runs on Android.
    /// </summary>
    private AndroidJavaObject bridge;
    
    private static void __show_msgbox(int id, int type, string title, string msg) {
        // The Java method receives the message before the title, the reverse of this helper's
        // parameter order.
        refrence.bridge.Call("ShowMessageBox", id, type, msg, title);
    }

    private static void __show_customMSG(int id, string title, string msg, string cancel, string btn1, string btn2) {
        // Sent in a different order from the parameters: message, title, the two buttons, then
        // cancel.
        refrence.bridge.Call("ShowCustomMessageBox", id, msg, title, btn1, btn2, cancel);
    }

    private static void __close_msgbox(int msgid, int buttonindex) {
        refrence.bridge.Call("CloseMessageBox", msgid, buttonindex);
    }

    private static void __setOrientation(int ori) {
        refrence.bridge.Call("SetOrientation", ori);
    }

    private static bool __isAlertOpened() {
        return refrence.bridge.Call<bool>("isAnyAlertOpen");
    }

    private static bool __isAlertOpenedWidthID(int id) {
        return refrence.bridge.Call<bool>("isAlertOpenWithID", id);
    }

    private static void __openEmailPage(string mail, string subject, string body) {
        // The body is passed before the subject.
        refrence.bridge.Call("SendMail", mail, body, subject);
    }

    private static void __openURL(string url, string title, int x, int y, int w, int h) {
        refrence.bridge.Call("OpenURL", url ,title, x, y, w, h);
    }

    /// <summary>
    /// Always throws UnityException, which PresentCustomUI catches and logs.
    /// </summary>
    private static void __presentCustomUI(string codename) {
        //Android does not support this
        throw new UnityException("Android does not support this!");
    }

    private static void __showMSGWithText(int id, string text, string title, string msg, string cancel, string btn1, string btn2) {
        // Java order is id, initial text, message, title, cancel, button 1, button 2.
        refrence.bridge.Call("ShowMessageBoxWithTextInput", id, text, msg, title, cancel, btn1, btn2);
     }

    private static string __getMSGWithText() {
        return refrence.bridge.Call<string>("getMSGwTextValue");
     }

    private static void __showOptionsMenu() {
        refrence.bridge.Call("ShowOptionsMenu", null);
    }
    
    #endregion
    
    #region REFRENCES
    private static XcodeBridge refrence;
    
    public static XcodeBridge main {
        get { return refrence; }
    }
    #endregion
    
    #region AlertView & Action sheet
    /// <summary>
    /// Holds boxed XcodeEventPair values until their result arrives.
    /// </summary>
    private ArrayList result_array;
    /// <summary>
    /// Starts at 0 and only increases, so ids are unique within the instance. -1 is never issued
    /// and marks failure.
    /// </summary>
    private int msg_id_counter;
    
    public delegate void HandleMessageResult(XcodeMessageResult result);
    
    public string AlertInputText {
        // Not wrapped in try, so an exception from the native call, such as when the bridge is
        // null, reaches the caller.
        get { return __getMSGWithText();  }
    }
		
    public int ShowCustomMessageWithText(string text, string title, string msg, string cancel, string btn1, string btn2, HandleMessageResult result) {
        try {
            XcodeEventPair newpair;
            newpair.type = XcodeMessageType.CustomWithInput;
            newpair.index = msg_id_counter++;
            newpair.OnMessageResult = result;

            // A null label is sent as the string "none".
            __showMSGWithText(newpair.index, text, title, msg, cancel != null ? cancel : "none", 
                                                                      btn1 != null ? btn1 : "none",
                                                                      btn2 != null ? btn2 : "none");

            // The pair is stored only after the native call returns. On an exception nothing is
            // stored and -1 is returned.
            result_array.Add(newpair);

            return newpair.index;
        } catch (Exception ex) {
            Debug.LogWarning(ex.Message);
        }
        return -1;
    }
    
    //Message types
    public int ShowMessageBox(XcodeMessageType type, string title, string msg, HandleMessageResult result) {
        // Custom needs button labels, so it is refused here with -1.
        if (type == XcodeMessageType.Custom) {
            Debug.LogWarning("XcodeMessage: Use ShowCustomMessage for a custom message");
            return -1;
        }
        
        try {
            
            XcodeEventPair newpair;
            newpair.type = type;
            newpair.index = msg_id_counter++;
            newpair.OnMessageResult = result;
            
            __show_msgbox(newpair.index, (int)type, title, msg);
            
            result_array.Add(newpair);
            
            return newpair.index;
        } catch (Exception ex) {
            Debug.LogWarning(ex.Message);
            return -1;
        }
    }
    
    public static string PPAlreadyRated {
        // PlayerPrefs key set to 1 once the user answers Sure or Never on the rate prompt.
        get { return "AlreadyRatedV1.0"; }
    }
    
    public bool RatedForThisVersion() {
        return PlayerPrefs.GetInt(PPAlreadyRated, 0) == 1;
    }
    
    public void ShowRateMessage(string appname, bool never_btn) {
        // When offline, shows an OK box with no callback. Otherwise the prompt appears only while
        // the rated key is still 0.
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            main.ShowMessageBox(XcodeMessageType.OK, "Internet connection seems to be offline!", string.Empty, null);
        } else if (PlayerPrefs.GetInt(PPAlreadyRated, 0) == 0)
            ForceRateMessage(appname, never_btn);
    }
    
    public int ShowCustomMessage(string title, string msg, string cancel, string btn1, string btn2, HandleMessageResult result) {
        // Same flow as ShowMessageBox with caller-given labels. The result decodes to
        // CustomCancel, CustomButton1 or CustomButton2.
        try {
            
            XcodeEventPair newpair;
            newpair.type = XcodeMessageType.Custom;
            newpair.index = msg_id_counter++;
            newpair.OnMessageResult = result;
            
            __show_customMSG(newpair.index, title, msg, cancel != null ? cancel : "none", 
                                                                       btn1 != null ? btn1 : "none",
                                                                       btn2 != null ? btn2 : "none");
            
            result_array.Add(newpair);
            
            return newpair.index;
        } catch (Exception ex) {
            Debug.LogWarning(ex.Message);
            return -1;
        }
    }
    
    public void ForceRateMessage(string appname, bool never_btn) {
        // never_btn chooses NeverSureLater over SureLater. Both send the answer to
        // handleInternalRateMessage.
        if (never_btn)ShowMessageBox(XcodeMessageType.NeverSureLater,   "Enjoying " + appname + "?",
                                                                        "If so please rate it as a 5 star, so we can keep the free updates comming.", 
                                                                        handleInternalRateMessage);
        else         ShowMessageBox(XcodeMessageType.SureLater,         "Enjoying " + appname + "?",
                                                                        "If so please rate it as a 5 star, so we can keep the free updates comming.",
                                                                        handleInternalRateMessage);
    }
    
    public  void SetUIScreenOrientation(DeviceOrientation or) {
        try {
            // LandscapeRight maps to 0, Portrait to 2 and PortraitUpsideDown to 3. Every other
            // value, including LandscapeLeft, FaceUp and Unknown, maps to 1.
            switch (or){
                case DeviceOrientation.LandscapeRight:
                    __setOrientation(0);
                    break;
                    
                case DeviceOrientation.Portrait:
                    __setOrientation(2);
                    break;
                    
                case DeviceOrientation.PortraitUpsideDown:
                    __setOrientation(3);
                    break;
                    
                default:
                    __setOrientation(1);
                    break;
            }
        } catch (Exception ex) {
            Debug.LogWarning(ex.Message);           
        }
    }

    public void ShowOptionsMenu() {
        try {
            __showOptionsMenu();
        } catch (Exception ex) {
            Debug.LogWarning(ex.Message);
        }
    }
        
    public bool isAnyMessageOpen() {
        try {
           // Returns false when the call fails, so false can mean either no open dialog or no
           // bridge.
           return __isAlertOpened();
        } catch (Exception ex) {
            Debug.LogWarning(ex.Message);
            return false;
        }
    } 
    
    public bool isMessageOpen(int msgid) {
        try {
           return __isAlertOpenedWidthID(msgid);
        } catch (Exception ex) {
            Debug.LogWarning(ex.Message);
            return false;
        }
    } 
    #endregion
    
    #region Sending Email
    public void SendMail(string mail, string subject, string body) {
        try {
            __openEmailPage(mail, subject, body);
        } catch (Exception ex) { Debug.LogWarning(ex.Message); }
    }
    #endregion

    #region Awake Function
    void Awake() {
        // The last instance to wake becomes main, and the static helpers use its bridge.
        refrence = this;
        result_array = new ArrayList();
        
        if (Application.platform == RuntimePlatform.Android) {
            bridge = new AndroidJavaObject("galvelio.DroidBridge");
            // Passes this GameObject's name so the Java side can address results back to it.
            bridge.Call("SetListenerName", this.name);
        }
    }
    #endregion

    public void PresentCustomUI(string classname) {
        try {
            __presentCustomUI(classname);
        } catch (Exception ex) {
            Debug.LogWarning(ex.Message);
        }
    }

    #region Internal Rate

    private void handleInternalRateMessage(XcodeMessageResult r) {
        // Sure and Never both set the rated key, which keeps ShowRateMessage quiet afterwards;
        // Sure also opens the rate page. Later, or any other result, stores nothing, so the prompt
        // can appear again.
        switch (r) {
            case XcodeMessageResult.Sure:
            case XcodeMessageResult.Never:
                PlayerPrefs.SetInt(PPAlreadyRated, 1);
                if (r == XcodeMessageResult.Sure) {
                    SharedManager.main.OpenAppRatePage();
                }
                break;

            case XcodeMessageResult.Later:
                break;
        }

    }
    #endregion

    #region IOS BUTTON EVENTS:

    /// <summary>
    /// iOS Call back for the message button
    /// </summary>
    /// <param name="result">Result.</param>
    /// <param name="id">Identifier.</param>
    private void _reciveMessageEvent(int id, int result) {

        // Linear search by id. The first match is decoded, its callback run, and the entry removed
        // before returning.
        for (int i = 0; i < result_array.Count; i++) {
            XcodeEventPair temp = (XcodeEventPair)result_array[i];
            if (temp.index == id) {
                XcodeMessageResult myres = XcodeMessageResult.EndWaiting;

                // The raw number is decoded per type. For example, YesNo turns 0 into No and
                // anything else into Yes, and NeverSureLater turns 0 into Never, 1 into Sure and
                // any other into Later. OK and Waiting ignore the number. The default case is
                // reached only for a type value outside the declared ones, and casts the number
                // directly.
                switch (temp.type) {
                    case XcodeMessageType.Custom:
                        myres = result == 0 ? XcodeMessageResult.CustomCancel :
                            result == 1 ? XcodeMessageResult.CustomButton1 : XcodeMessageResult.CustomButton2;
                        break;
                    case XcodeMessageType.YesNo:
                        myres = result == 0 ? XcodeMessageResult.No : XcodeMessageResult.Yes;
                        break;
                    case XcodeMessageType.OKCancel:
                        myres = result == 0 ? XcodeMessageResult.Cancel : XcodeMessageResult.OK;
                        break;
                    case XcodeMessageType.OK:
                        myres = XcodeMessageResult.OK;
                        break;
                    case XcodeMessageType.NeverLater:
                        myres = result == 0 ? XcodeMessageResult.Never : XcodeMessageResult.Later;
                        break;
                    case XcodeMessageType.RetryCancel:
                        myres = result == 0 ? XcodeMessageResult.Cancel : XcodeMessageResult.Retry;
                        break;
                    case XcodeMessageType.SureLater:
                        myres = result == 0 ? XcodeMessageResult.Later : XcodeMessageResult.Sure;
                        break;
                    case XcodeMessageType.Waiting:
                        myres = XcodeMessageResult.EndWaiting;
                        break;
                    case XcodeMessageType.NeverSureLater:
                        myres = result == 0 ? XcodeMessageResult.Never :
                            result == 1 ? XcodeMessageResult.Sure : XcodeMessageResult.Later;
                        break;

                    case XcodeMessageType.CustomWithInput:
                        myres = result == 0 ? XcodeMessageResult.WithTextCancel :
                                result == 1 ? XcodeMessageResult.WithTextButton1 : XcodeMessageResult.WithTextButton2;
                        break;
                    default:
                        myres = (XcodeMessageResult)result;
                        break;

                }       //end result switch
                if (temp.OnMessageResult != null)
                    temp.OnMessageResult(myres);
                Debug.Log(myres);
                // Removal comes after the callback. A dialog opened inside the callback is
                // appended at the end, so index i still names this entry.
                result_array.RemoveAt(i);
                return;
            }
        }
        // Reached when no pending entry has this id, for example a second report for a dialog
        // already answered.
        Debug.Log("Could not find event for id: " + id + " R: " + result);

    }
    
    private void _reciveMessageEventDroid(int id, XcodeMessageResult button) {
        Debug.Log("Droid Button: " + id + " : " + button);
        // The button already arrives as an XcodeMessageResult, so no per-type decoding happens
        // here. Ids are unique, so at most one entry matches.
        for (int i = 0; i < result_array.Count; i++) {
            XcodeEventPair temp = (XcodeEventPair)result_array[i];
            if (temp.index == id) {
                if (temp.OnMessageResult != null)
                    temp.OnMessageResult(button);
                Debug.Log(button);
                result_array.RemoveAt(i);
            }
        }
    }
    
    private static void iOS_XcodeBridge_MessageResult(int result, int id)
    {
    // The native order is result, then id; the arguments are swapped to match _reciveMessageEvent.
    refrence._reciveMessageEvent(id, result);
    }
    
    private void Droid_XcodeBridge_MessageResult(string args)
    {
    Debug.Log("Droid_XcodeBridge_MessageResult: " + args);            
    // Expects a JSON object with ID and Button. A missing key makes ToString throw on null, and
    // non-integer text makes int.Parse throw FormatException.
    Hashtable h = (Hashtable)MiniJSON.JsonDecode(args);
    
    int id = int.Parse(h["ID"].ToString());
    int button = int.Parse(h["Button"].ToString());
    refrence._reciveMessageEventDroid(id, (XcodeMessageResult)button);
    }
    #endregion
        
}
