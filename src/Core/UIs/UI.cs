/*
 * Instantiates UI prefabs looked up by id through ConfigReader and hands back their BaseUI
 * component. BaseUI turns Unity's Start and OnDestroy callbacks into InStart and InDestroy hooks
 * for subclasses, and a main UI also resets the shared tutorial and stage title state when it is
 * destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Core.UIs {
    class UI {
        public UI() {
        }
        public static Image GetUIBG(int UIid) {
            return ConfigReader.GetUIRef(UIid).GetComponent<BaseUI>().BG;
        }
        /// <summary>
        /// isSplash true places the UI under the splash canvas, false under the main canvas.
        /// </summary>
        public static BaseUI Create(int UIid, bool isSplash) {
            if (isSplash)
                return Create(UIid, InGameCollection.SplashUI.transform);
            else
                return Create(UIid, InGameCollection.MainUI.transform);
        }

        //새 UI 생성
        public static BaseUI Create(int UIid, Transform parent) {
            GameObject newUI = UnityEngine.Object.Instantiate(ConfigReader.GetUIRef(UIid));
            RectTransform rectTrans = newUI.GetComponent<RectTransform>();
            newUI.transform.SetParent(parent);
            // Pins sizeDelta to the rect's width and height as measured after reparenting.
            rectTrans.sizeDelta = new Vector2(rectTrans.rect.width, rectTrans.rect.height);
            // SetParent keeps the world transform by default, so scale and local position are
            // reset to sit at the parent's origin.
            newUI.transform.localScale = Vector3.one;
            rectTrans.localPosition = Vector3.zero;
            return newUI.GetComponent<BaseUI>();
        }
    }
    public class BaseUI : MonoBehaviour {
        public Image BG;
        public bool isMain = true;
        #region Basic For Anyone
        //메모리 해제
        public void Destroy() {
            UnityEngine.Object.Destroy(gameObject);
        }
        #endregion
        #region Instance For Anyone
        private void Start() {
            InStart();
        }
        public virtual void InStart() {
        }
        #endregion
        #region Destructor For Anyone
        /// <summary>
        /// With isMain at its default true, destroying this UI clears the tutorial and resets the
        /// stage title before the subclass cleans up in InDestroy.
        /// </summary>
        public void OnDestroy() // 얘가 말 그대로 파괴되는 순간에 호출되는 함수
        {
            if (isMain) {
                InGameCollection.Startup.tutor.Clear();
                InGameCollection.Startup.tutor.reset();
                InGameCollection.Startup.stageTitleUI.Reset();
            }
            InDestroy();
        }
        public virtual void InDestroy() {
        }
        #endregion

        public virtual void Close() {
        }
    }
}
