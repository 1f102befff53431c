/*
 * Shows a captured photo on a filter panel and turns its button clicks into Messenger broadcasts.
 * The constructor loads the panel and looks up the image object. setPhoto then puts a texture on
 * that object, and Close destroys both the panel and the texture. Other code listens for the two
 * event names to share the photo or to go back to shooting.
 */
using UnityEngine;

using mygame.framework;


public class PhotoView : View {

    public const string EVENT_SHARE = "event_share";
    public const string EVENT_RETURN = "event_return_shoot";

    private Texture2D photo;
    private GameObject _image_photo;

    public PhotoView() {
        go = AddPanel("Prefab/UI/panel_filter");
        AddButtonEvent(go);

        // GameObject.Find only searches active scene objects, so this is null when no active
        // object named image_photo exists, and setPhoto checks for that.
        _image_photo = GameObject.Find("image_photo");
    }


    protected override void onClick() {
        UIButton btn = UIButton.current;

        switch (btn.name) {

            case "btn_share":
                Messenger.Broadcast(EVENT_SHARE);
                break;

            case "btn_prev":
                Messenger.Broadcast(EVENT_RETURN);
                break;

            default:
                break;
        }
    }

    public void setPhoto(Texture2D tex_photo) {
        // The texture is kept even when no image object was found, so Close still destroys it.
        photo = tex_photo;

        if (_image_photo != null) {
            _image_photo.GetComponent<UITexture>().mainTexture = photo;
        }
    }

    /// <summary>
    /// After Close the getter reads false and the setter quietly does nothing.
    /// </summary>
    public bool visible {

        get {
            return go != null && go.activeSelf;
        }

        set {
            if (go != null) {
                NGUITools.SetActive(go, value);
            }
        }
    }



    public void Close() {
        if (go != null) {
            GameObject.Destroy(go);
        }
        go = null;

        // The view takes ownership of the texture given to setPhoto, so callers must not use it
        // after Close.
        GameObject.Destroy(photo);
        photo = null;
    }
}
