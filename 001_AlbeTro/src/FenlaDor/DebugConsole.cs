/*
 * Shows Unity log output in an on-screen UI text panel that can be dragged, hidden, switched
 * between a transparent and an opaque look, and copied to the clipboard. Start subscribes
 * WriteOnDebug to Application.logMessageReceived and OnDestroy removes it. Each message is
 * appended to logText as rich text, with color tags for errors, exceptions and warnings chosen by
 * the current look. Drag and Update together move the panel with the mouse until the left button
 * is released.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace FenlaDor
{
    public class DebugConsole : MonoBehaviour
    {
        [SerializeField] private Image textBackground = null;
        [SerializeField] private CanvasGroup textCanvasGroup = null;
        [SerializeField] private Image sliderBackground = null;
        [SerializeField] private Image sliderHandle = null;
        [SerializeField] private Text logText = null;
        [SerializeField] private GameObject toggleable = null;
        [SerializeField] private Button dragButton = null;
        [SerializeField] private Scrollbar scrollbar = null;
        [SerializeField] private Transform consolePanel = null;
        [SerializeField, Header("Color switching")] private float handleAlpha = 0.4902f;
        [SerializeField] private float backgroundsAlpha = 1f;
        [SerializeField] private Color logTextTransparentColor = Color.white;
        [SerializeField] private Color transparentErrorColor = Color.white;
        [SerializeField] private Color transparentWarningColor = Color.white;
        [SerializeField] private Color opaqueErrorColor = Color.white;
        [SerializeField] private Color opaqueWarningColor = Color.white;
        [SerializeField, Header("Presentation")] private bool showPresentation = true;


        /// <summary>
        /// Opening color tags, left unfinished until Awake appends the final '&gt;'.
        /// </summary>
        private string transparentErrorStr = "<color=#FF9B9B";
        private string opaqueErrorStr = "<color=red";
        private string transparentWarningStr = "<color=#FFFFC2";
        private string opaqueWarningStr = "<color=yellow";
        private bool isTransparent = true;
        private Color logTextOriginalColor = Color.white;

        private bool dragIsActive = false;
        private Vector3 dragOffset = new Vector3();

        // --------------------
        //       LOG TEXT
        // --------------------

        void WriteOnDebug(string logString, string stackTrace, LogType type)
        {
            // The full history lives in logText.text and is rebuilt with each message; the stack
            // trace is not shown.
            string newText = logText.text;
            string closingTag = "</color>";

            if (type == LogType.Error || type == LogType.Exception)
            {
                newText +=
                    isTransparent ?
                    transparentErrorStr
                    :
                    opaqueErrorStr
                    ;
            }
            else if (type == LogType.Warning)
            {
                newText +=
                    isTransparent ?
                    transparentWarningStr
                    :
                    opaqueWarningStr
                    ;
            }
            else
                closingTag = "";
            // The '> ' prefix marks each line: after Awake, a warning "Low HP" in transparent mode
            // becomes "<color=#FFFFC2>> Low HP</color>" plus a newline, while a plain log becomes
            // "> Low HP" with no tags.
            newText += "> " + logString + closingTag + "\n";
            logText.text = newText;

            

            // Scrolling waits for end of frame so it runs after the UI has taken the new text.
            StartCoroutine(ScrollToTop());
        }

        IEnumerator ScrollToTop()
        {
            yield return new WaitForEndOfFrame();
            scrollbar.value = 0f;
        }

        // --------------------
        //       UNITY STUFF
        // --------------------

        void Awake()
        {
            transparentErrorStr += ">";
            opaqueErrorStr += ">";
            transparentWarningStr += ">";
            opaqueWarningStr += ">";
            // Stores the inspector text color so opaque mode can restore it.
            logTextOriginalColor = logText.color;
        }

        private void Start()
        {
            // Subscribing before Presentation starts means its greeting line also arrives through
            // WriteOnDebug.
            Application.logMessageReceived += WriteOnDebug;
            if (showPresentation)
                StartCoroutine(Presentation());
        }

        private void OnDestroy()
        {
            Application.logMessageReceived -= WriteOnDebug;
        }

        IEnumerator Presentation()
        {
            yield return new WaitForSeconds(0.2f);
            Debug.Log("<color=lime>Console enabled !</color>");
        }

        public void ToggleConsole()
        {
            // Flips on activeInHierarchy, so if a parent is inactive this always sets toggleable
            // active.
            toggleable.SetActive(!toggleable.activeInHierarchy);
        }

        private void Update()
        {
            if (dragIsActive)
            {
                // The panel keeps the offset captured in Drag, so the grab point stays under the
                // cursor.
                consolePanel.position = Input.mousePosition + dragOffset;
            }

            // Releasing the left mouse button anywhere ends the drag.
            if (Input.GetMouseButtonUp(0))
                dragIsActive = false;
        }

        public void Drag()
        {
            dragOffset = consolePanel.position - Input.mousePosition;
            dragIsActive = true;
        }

        // --------------------
        //        SWICTHES 
        // --------------------

        public void ChangeAlpha()
        {
            // Only panel colors change here; existing lines keep the tags they were written with,
            // and only new errors and warnings use the new mode's tags.
            isTransparent = !isTransparent;
            Color color;

            if (isTransparent)
            {
                color = Color.white;
                color.a = handleAlpha;
                sliderHandle.color = color;
                color.a = backgroundsAlpha;
                sliderBackground.color = color;
                textBackground.color = color;
                logText.color = logTextTransparentColor;
            }
            else
            {
                // Opaque mode uses solid black backgrounds, the text color stored in Awake and a
                // fully opaque white handle.
                color = Color.black;
                color.a = 1f;
                sliderBackground.color = color;
                textBackground.color = color;
                logText.color = logTextOriginalColor;
                color = Color.white;
                sliderHandle.color = color;
            }
        }

        public void CopyLog()
        {
            // Copies the raw text, color tags included.
            UniClipboard.SetText(logText.text);
        }
    }
}
