/*
 * Wraps NGUI's UIEventListener so that click and drag callbacks can be attached to a GameObject.
 * Each callback is added alongside any handlers already on it.
 */
using UnityEngine;

    public class EventManager : TSingleton<EventManager>
    {
        public void OnClick(GameObject btn, UIEventListener.VoidDelegate callBack)
        {
            UIEventListener.Get(btn).onClick += callBack;
        }

        public void OnDrag(GameObject slider, UIEventListener.VectorDelegate callBack)
        {
            UIEventListener.Get(slider).onDrag += callBack;
        }

        public void RemoveOnClick(GameObject btn, UIEventListener.VoidDelegate callBack)
        {
        }

    }
