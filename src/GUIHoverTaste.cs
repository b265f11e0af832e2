/*
 * Runs the tasting popup for a container: Show spawns one hidden GUIHoverTasteElement per taste
 * entry, highest value first, and starts _showGradually. Over tastingTime seconds that coroutine
 * grows the window, reveals rows in order, sizes the scroll content and fills the segmented
 * progress indicator. It then swaps the title, fixes the final height and fades the indicator out.
 * A delayed UpdateWindowSize widens the window to the widest row.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LanleTix;

public class GUIHoverTaste : MonoBehaviour
{
    [SerializeField] private Text containerName;
    [SerializeField] private Scrollbar scrollbar;
    [SerializeField] private GameObject visibleScrollbar;

    [SerializeField] private Image[] progressIndicatorParts;
    [SerializeField] private CanvasGroup progressIndicatorGroup;

    [Header("Window size")][SerializeField] private RectTransform windowTransform;
    [SerializeField][ReadOnly] private float WindowWidth;
    /// <summary>
    /// Added to the capped content height; with the defaults the cap is 7 * 58 + 6 * 4 + 8 = 438,
    /// giving a window 498 tall.
    /// </summary>
    public float heightDiffBetweenContentAndWindow = 60f;
    public float startHeight = 50f;
    public float rowHeight = 58f;
    public float rowSpacing = 4f;
    public float rowsHeightOffset = 8f;
    public GUIHoverTasteElement elementTemplate;
    public RectTransform grid;
    public RectTransform scrollViewContent;
    [SerializeField] private int refreshRate;

    public float tastingTime = 3.5f;
    public int maxRows = 7;
    
  
        public bool IsShown => gameObject.activeSelf;

        public Container HoveredContainer { get; private set; }

        [SerializeField] private List<GUIHoverTasteElement> spawned = new List<GUIHoverTasteElement>();

        private void Update()
        {
            // Scroll input is forwarded only while the scrollbar shows, which happens once more
            // than maxRows rows are revealed.
            if (visibleScrollbar.activeSelf) FakeCanvasPointer.ControlVerticalScroll(scrollbar);
        }

        public void Hide()
        {
            if (gameObject.activeSelf)
            {
                // Deactivating the object also stops _showGradually, as Unity coroutines end when
                // their GameObject goes inactive.
                ClearRows();
                HoveredContainer = null;
                gameObject.SetActive(false);
            }
        }

        public void ClearRows()
        {
            foreach (var grid in spawned) Destroy(grid.gameObject);
            spawned.Clear();
        }

        public void Show(Container container, Dictionary<int, float> tastes)
        {
            gameObject.SetActive(true);
            HoveredContainer = container;
            var rekt = GetComponent<RectTransform>();
            // Rows from an earlier call are destroyed first, so repeated calls do not stack them
            // in the grid.
            ClearRows();
            (containerName as AutoLocalizedText).StringID = "tasting_tasting";
            (containerName as AutoLocalizedText).Reload();
            foreach (var keyValuePair in tastes.OrderByDescending(x => x.Value))
            {
                var createdGrid = Instantiate(elementTemplate, grid);
                spawned.Add(createdGrid);
                createdGrid.Fill(keyValuePair.Key, keyValuePair.Value);
                createdGrid.Hide();
            }
            
            progressIndicatorGroup.alpha = 1f;
            
            //start small
            rekt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50);

            StartCoroutine(_showGradually());
            
            LanleTix.Singleton<CoroutineManager>.Me.StartWaitForFrames(refreshRate, () => UpdateWindowSize());
        }

        [ContextMenu("Refresh size")]
        private void UpdateWindowSize()
        {
            // Starts at zero, so with no rows the width becomes 0; only the width of
            // windowTransform changes, its height is kept.
            WindowWidth = 0f;
            foreach (var grid in spawned)
            {
                var gridWidth = ((RectTransform) grid.transform).sizeDelta.x;
                WindowWidth = Mathf.Max(WindowWidth, gridWidth);
            }

            windowTransform.sizeDelta = new Vector2(WindowWidth, windowTransform.sizeDelta.y);
        }

        private System.Collections.IEnumerator _showGradually()
        {

            updateProgressCircle(0f);
            
            yield return new WaitForEndOfFrame();
            
            var startSize = startHeight;
            var time = tastingTime;
            var elapsedTime = 0f;

            var rekt = GetComponent<RectTransform>();
            
            while (elapsedTime < time)
            {
                var progress = elapsedTime / time;

                elapsedTime += Time.deltaTime;
                // Height lerps from startHeight to the grid height capped at maxRows rows, plus
                // heightDiffBetweenContentAndWindow.
                rekt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Lerp(startSize, Mathf.Min(grid.rect.height, maxRows * rowHeight + (maxRows-1) * rowSpacing + rowsHeightOffset) + heightDiffBetweenContentAndWindow, progress));

                // The -0.5 delays each row by half a step: with 4 rows, progress 0 gives -1
                // (none), 0.5 gives floor(1.5) = 1 (rows 0 and 1), and 0.875 gives 3 (all four).
                int lastIndexToShow = Mathf.FloorToInt(progress * spawned.Count - 0.5f);
                for (int i = 0; i <= lastIndexToShow; i++)
                {
                    // IsBeingShown keeps an already started fade from restarting on later frames.
                    if(!spawned[i].IsBeingShown) spawned[i].ShowGradually(0.2f, 0.5f);
                }

                visibleScrollbar.SetActive(lastIndexToShow >= maxRows);
                
                // Content fits exactly the revealed rows: with lastIndexToShow 2 it is 3 * 58 + 2
                // * 4 + 8 = 190, and before any row shows (-1) it is 4.
                float height = (lastIndexToShow + 1) * rowHeight + lastIndexToShow * rowSpacing + rowsHeightOffset;
                scrollViewContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                
                updateProgressCircle(progress);
                
          
                yield return null;
            }
            
            (containerName as AutoLocalizedText).StringID = "tasting_soup";
            (containerName as AutoLocalizedText).Reload();
            
            // Snaps to the capped target, since progress is taken before elapsedTime grows and
            // never reaches 1 inside the loop.
            rekt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,  Mathf.Min(grid.rect.height, maxRows * rowHeight + (maxRows-1) * rowSpacing + rowsHeightOffset) + heightDiffBetweenContentAndWindow);
            
            yield return new WaitForSeconds(0.3f);

            // Alpha drops by 2.4 per second, about 0.42 s in all; the loop stops before writing a
            // negative value, so the next line forces exactly 0.
            for (float alpha = 1f; alpha >= 0; alpha -= Time.deltaTime * 2.4f)
            {
                progressIndicatorGroup.alpha = alpha;
                yield return null;
            }
            
            progressIndicatorGroup.alpha = 0f;
        }

        /// <summary>
        /// Fills segments in order: with 8 parts and progress 0.4, value is 3.2, so parts 0-2 get
        /// alpha 1, part 3 gets 0.2 squared = 0.04 and parts 4-7 get 0. At progress 1 all parts are
        /// full and no partial part is set.
        /// </summary>
        private void updateProgressCircle(float progress)
        {
            float value = progress * progressIndicatorParts.Length;
            int fullyFilled= Mathf.FloorToInt(value);
            if (fullyFilled >= progressIndicatorParts.Length) fullyFilled = progressIndicatorParts.Length;
            int rest = fullyFilled;
            float partialyFilled = value - fullyFilled;

            for (int i = 0; i < fullyFilled; i++)
            {
                PresentationUtils.SetAlpha(progressIndicatorParts[i], 1f);
            }
            
            if(rest < progressIndicatorParts.Length)
                PresentationUtils.SetAlpha(progressIndicatorParts[rest], partialyFilled * partialyFilled);

            for (int i = rest + 1; i < progressIndicatorParts.Length; i++)
            {
                PresentationUtils.SetAlpha(progressIndicatorParts[i], 0f);
            }
        }
}
