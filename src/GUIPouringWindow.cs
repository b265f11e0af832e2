/*
 * Shows a pop-up that tracks liquid being poured into a container, or into loose products when
 * there is no container. It has a header with the container's name and icon, a mixture element for
 * what was already inside, a fluid element for the amount added since tracking began, and pooled
 * elements, one per source product group. Show and SetActive restart activeTime. Each Update then
 * recomputes the fluid amount as the container's current quantity minus the startMixtureAmount
 * baseline. Once activeStateDuration elapses, the window may play a join animation, then turns
 * inactive, fades out over fadeDuration and hides itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>Обеспечивает отображение информации о выливаемых в контейнер продуктах.</summary>
public class GUIPouringWindow : MonoBehaviour
{
    /// <summary>
    /// Setting the container refreshes the header and the mixture element. SetMixtureData reads
    /// pouredProductId, so that field must already hold the new id, which SetData ensures.
    /// </summary>
    public Container TargetContainer
    {
        get { return targetContainer; }

        set 
        {
            targetContainer = value;

            // Отображаем/обновляем данные об имени контейнера и его иконке.
            if (targetContainer == null) 
            { 
                // With no container the header shows the loose-products label and both the mixture
                // and fluid rows are hidden, since there is no container whose stats could be
                // measured.
                containerName.StringID = "loose_products";
                mixtureElement.Hide();
                fluidElement.Hide();
            }
            else 
            {
                // SetMixtureData also captures the startMixtureAmount baseline that Update
                // subtracts from live quantities.
                containerName.StringID = "container_" + targetContainer.id;
                SetMixtureData();
                fluidElement.Show();
            }
            containerName.Reload(string.Empty);


            containerIcon.sprite = PresentationUtils.GetIcon(targetContainer);
            // The icon object is active only when an icon sprite was returned.
            containerIcon.gameObject.SetActive(containerIcon.sprite != null);
        }
    }

    /// <summary>
    /// Assigning the id re-targets the fluid element. It is shown only when a container exists,
    /// because its amount is derived from that container's stats.
    /// </summary>
    public int PouredProductId
    {
        get { return pouredProductId; }
        set
        {
            pouredProductId = value;

            if (TargetContainer != null)
            {
                fluidElement.SetFluidData(pouredProductId);
                fluidElement.Show();
            }
            else { fluidElement.Hide(); }
        }
    }

    /// <summary>
    /// Visible tracks whether the window is shown; Active is the highlighted phase that comes
    /// before the fade-out.
    /// </summary>
    public bool Visible { get; set; }
    public bool Active { get; private set; }

    public void Show(Container targetContainer, int pouredProductId)
    {
        // Calling Show again for the same product while visible does nothing and leaves the timer
        // running. A different product clears the per-source rows before the window is rebound.
        if (Visible)
        {
            if (pouredProductId == PouredProductId) { return; }
            else { HideElements(); }
        }

        Visible = true;
        gameObject.SetActive(true);
        SetActive();
        SetData(targetContainer, pouredProductId);
    }
    public void Hide()
    {
        // The early return makes repeated Hide calls harmless.
        if (Visible == false) { return; }
        Visible = false;
        gameObject.SetActive(false);
        HideElements();
    }
    private void HideElements()
    {
        foreach (var el in lstElements) { el.Hide(); }
    }

    /// <summary>
    /// Resetting activeTime to 0 restarts the active period that Update measures. If a join
    /// animation is running, it is stopped mid-way and the rows it faded return to full opacity
    /// over 0.1 s, so new pouring during the animation is displayed normally.
    /// </summary>
    public void SetActive()
    {
        Active = true;
        activeHighlight.SetAlpha(1);
        fader.alpha = 1;
        activeTime = 0;

        if (animationRoutine != null)
        {
            CoroutineManager.Me.StopCoroutine(animationRoutine);
            animationRoutine = null;

            // Останавливаем все анимации смешивания.
            foreach (var t in animationTweens) { t.Kill(); }
            animationTweens.Clear();

            mixtureElement.AnimationTween.Kill();
            mixtureElement.FadeText(1, 0.1f);
            fluidElement.Fader.DOFade(1, 0.1f);
            foreach (var el in lstElements) { el.Fader.DOFade(1, 0.1f); }
        }
    }
    /// <summary>
    /// Drops the highlight and dims the window to inactiveStateAlpha; Update then fades it further
    /// toward zero.
    /// </summary>
    public void SetInactive()
    {
        if (Active == false) { return; }
        Active = false;
        activeHighlight.SetAlpha(0);
        fader.alpha = inactiveStateAlpha;
    }

    public void SetData(Container targetContainer, int pouredProductId)
    {
        this.pouredProductId = pouredProductId;

        TargetContainer = targetContainer;
        PouredProductId = pouredProductId;
    }
    /// <summary>
    /// Captures startMixtureAmount, the quantity already in the container, and fills the mixture
    /// row. Passing false for withToggle updates the data without changing the row's visibility,
    /// which the join animation relies on.
    /// </summary>
    private void SetMixtureData(bool withToggle = true)
    {
        // Only a mixture entry with a positive quantity counts; otherwise the poured product's own
        // entry is looked up instead.
        var mixtureProduct = targetContainer.virtualProductPartStats
                            .FirstOrDefault(x => x.productID == Constants.Me.fluidInfos.MixtureID && x.quantity > 0);


        if (mixtureProduct != null)
        {
            // Сохраняем информацию об изначальном состоянии миксь, для корректного отображения в окне новой информации.


            if (LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(pouredProductId).spice)
            {
                // For spice pours the baseline is that spice's takenFlavours value scaled by 0.01
                // and rounded, e.g. 340 gives 3. A spice not yet in the mixture starts at 0.
                // Non-spice pours use the whole mixture quantity rounded, e.g. 12.6 gives 13.
                if (mixtureProduct.takenFlavours.ContainsKey(pouredProductId))
                {
                    var proportionStats = mixtureProduct.takenFlavours.FirstOrDefault(x => x.Key == pouredProductId);
                    startMixtureAmount = Mathf.Round(proportionStats.Value * 0.01f);
                }
                else { startMixtureAmount = 0; }
            }
            else { startMixtureAmount = Mathf.Round(mixtureProduct.quantity); }

            int mixtureId = Constants.Me.fluidInfos.MixtureID;
            bool animatedMixture = false;
            // A mixture holding exactly one taken product is labelled with that product instead of
            // the generic mixture id. If that product is neither fluid nor spice, the quantity is
            // multiplied by 0.001, e.g. 1500 becomes 1.5. Every other case passes the raw quantity
            // with the resolved id.
            if (mixtureProduct.takenFlavours.Count == 1)
            {
                mixtureId = mixtureProduct.takenFlavours.ElementAt(0).Key;
                var takenPg = LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(mixtureId);

                if (takenPg.fluid == false && takenPg.spice == false) 
                { 
                    mixtureElement.SetMixtureData(mixtureId, mixtureProduct.quantity * 0.001f);
                    animatedMixture = true;
                }
            }
            if (animatedMixture == false) { mixtureElement.SetMixtureData(mixtureId, mixtureProduct.quantity); }

            if (withToggle) { mixtureElement.Show(); }
        }
        else
        {
            // Without a mixture, the container may hold the poured product alone; its rounded
            // quantity becomes the baseline.
            var pouredProduct = TargetContainer.virtualProductPartStats
                                .FirstOrDefault(x => x.productID == PouredProductId && x.quantity > 0);

            if (pouredProduct != null) 
            { 
                startMixtureAmount = Mathf.Round(pouredProduct.quantity);
                mixtureElement.SetMixtureData(pouredProduct.productID, pouredProduct.quantity);

                // Выводим информацию об напитке контейнера только в том случае, если в нём находится достаточное количество этой жидкости.
                if (withToggle) { mixtureElement.Show(); }
            }
            else 
            {
                // A zero baseline means Update later shows the full amount it finds.
                startMixtureAmount = 0;
                // Если в контейнере нет жидкости, либо её слишком мало, скрываем окно отображения данных.
                if (withToggle) { mixtureElement.Hide(); }
            }
        }
    }

    /// <summary>Отображает информацию о количестве жидкости, перелитой из выбранного продукта в цель.</summary>
    public void ReportProduct(ProductPart targetProduct, int pouredProductId)
    {
        // A null source only refreshes the fluid row's product; no per-source row is created.
        if (targetProduct == null) 
        { 
            fluidElement.SetFluidData(pouredProductId);
            return;
        }

        GUIPouringWindowElement guiEl = null;

        // Ищем активный элемент, который выводит информацию о заливаемом продукте.
        guiEl = lstElements.FirstOrDefault(x => x.Active && x.TargetProducts.id == targetProduct.ID);
        // An active row already showing this group gains the part as another source to sum;
        // AddProduct ignores parts it already holds.
        if (guiEl != null)
        {
            guiEl.AddProduct(targetProduct);
            return;
        }

        // Ищем не активный элемент, который может вывести информацию о заливаемом продукте.
        guiEl = lstElements.FirstOrDefault(x => x.Active == false);
        // Hidden rows are reused before a new one is instantiated, so the pool grows only when
        // every row is visible.
        if (guiEl != null) { guiEl.Show(); }
        else { guiEl = SetupNewElement(); }

        guiEl.SetData(targetProduct, pouredProductId);
    }
    /// <summary>Создаёт новый элемент для вывода информации о заливаемом продукте.</summary>
    private GUIPouringWindowElement SetupNewElement()
    {
        // New rows are parented under contentParent and kept in lstElements for reuse and
        // per-frame updates.
        var instantiatedElement = Instantiate(elementPrefab, contentParent);
        lstElements.Add(instantiatedElement);

        return instantiatedElement;
    }

    /// <summary>Анимирует слияние прочих элементов с элементом жидкости.</summary>
    private System.Collections.IEnumerator AnimateMixtureJoin(float duration, Action onComplete)
    {
        // Resetting activeTime here matters for the fade. SetInactive runs after both halves (2 ×
        // duration, 0.6 s by default), when activeTime is still below activeStateDuration.
        // Update's Lerp parameter is then negative and clamps to 0, so the window holds
        // inactiveStateAlpha until activeStateDuration is reached.
        activeTime = 0;
        // Из-за ошибки округления выводим количество смеси элемента жидкости, как сумму последнего элемента и элемента жидкости.
        mixtureElement.FadeText(0, duration, mixtureElement.PouredProducts != fluidElement.PouredProducts, (fluidElement.PouredAmount > 0));

        // Мигаем элементом жидкости.
        var fadeSeq = DOTween.Sequence();
        // Each sequence fades to 0 over duration and back to 1 over another duration. The
        // sequences are stored so SetActive can kill them.
        fadeSeq.Join(fluidElement.Fader.DOFade(0, duration)).Append(fluidElement.Fader.DOFade(1, duration));
        animationTweens.Add(fadeSeq);

        // Мигаем остальными элементами.
        foreach (var el in lstElements)
        {
            fadeSeq = DOTween.Sequence();
            fadeSeq.Join(el.Fader.DOFade(0, duration)).Append(el.Fader.DOFade(1, duration));
            animationTweens.Add(fadeSeq);
        }

        yield return new WaitForSeconds(duration);

        mixtureElement.FadeText(1, duration);
        startMixtureAmount = mixtureElement.PouredAmount + fluidElement.PouredAmount;
        // At the midpoint the mixture row is recomputed from the container without toggling its
        // visibility, and the fluid row is hidden, so its amount appears merged into the mixture.
        SetMixtureData(false);
        fluidElement.Hide();

        yield return new WaitForSeconds(duration);

        if (onComplete != null) { onComplete(); }

        // Clearing the handle lets Update start another join after a later SetActive.
        animationRoutine = null;
        animationTweens.Clear();
    }

    private void Update()
    {
        // activeTime grows every frame in both phases and drives both the switch to inactive and
        // the fade-out.
        activeTime += Time.deltaTime;
        // Пока окно активно.
        if (Active)
        {
            // Обновляем элемент отображения данных о выливаемой в контейнер жидкости.
            if (TargetContainer != null)
            {
                var mixtureProduct = targetContainer.virtualProductPartStats
                            .FirstOrDefault(x => x.productID == Constants.Me.fluidInfos.MixtureID && x.quantity > 0);

                if (mixtureProduct != null)
                {
                    // The mixture counts as full once its quantity reaches the container's
                    // FluidsMaxVolume.
                    bool mixtureIsFull = mixtureProduct.quantity >= TargetContainer.FluidsMaxVolume;
                    if (fluidElement.PouredProducts.spice)
                    {
                        // При заливании специй вычисляем их количество в дробном формате, как количество специй в миксь продукте / 100.
                        if (mixtureProduct.takenFlavours.ContainsKey(fluidElement.PouredProducts.id))
                        {
                            var proportionStats = mixtureProduct.takenFlavours.FirstOrDefault(x => x.Key == fluidElement.PouredProducts.id);
                            // The shown amount is the current scaled spice value minus the
                            // baseline, e.g. 520 × 0.01 − 3 = 2.2. Negative results clamp to 0 in
                            // UpdateFluidElement.
                            fluidElement.UpdateFluidElement(proportionStats.Value * 0.01f - startMixtureAmount);
                        }
                        else { fluidElement.UpdateFluidElement(0); }
                    }
                    else
                    {
                        fluidElement.UpdateFluidElement(mixtureProduct.quantity - startMixtureAmount);

                        // When the mixture is full, holds several flavours and its row is visible,
                        // the row is relabelled as the generic mixture while keeping its displayed
                        // amount.
                        if (mixtureIsFull && mixtureProduct.takenFlavours.Count > 1 && mixtureElement.gameObject.activeSelf)
                        {
                            mixtureElement.SetMixtureData(Constants.Me.fluidInfos.MixtureID, mixtureElement.PouredAmount);
                        }
                    }
                }
                else
                {
                    // Without a mixture entry, the poured product's own stat is measured against
                    // the baseline; if that stat is gone the row shows 0.
                    var fluidProduct = TargetContainer.virtualProductPartStats
                                       .FirstOrDefault(x => x.productID == fluidElement.PouredProducts.id && x.quantity > 0);

                    if (fluidProduct != null) { fluidElement.UpdateFluidElement(fluidProduct.quantity - startMixtureAmount); }
                    else { fluidElement.UpdateFluidElement(0); }                    
                }
                
            }

            // Обновляем все остальные элементы.
            foreach (var el in lstElements) { el.UpdateProductElement(); }

            // After activeStateDuration (1 s by default) the window goes inactive, first playing
            // the join animation when the mixture row is visible. The null check prevents starting
            // the animation twice.
            if (activeTime >= activeStateDuration && animationRoutine == null)
            {
                if (mixtureElement.Active)
                {
                    animationRoutine = CoroutineManager.Me.StartCoroutine(AnimateMixtureJoin(mixtureJoinDuration, SetInactive));
                }
                else { SetInactive(); }
            }
        }
        else
        {
            // Mathf.Lerp clamps its parameter. With the defaults, alpha stays at 0.805 until
            // activeTime reaches 1, is about 0.40 at 2.5, and reaches 0 at 4, when Hide runs.
            fader.alpha = Mathf.Lerp(inactiveStateAlpha, 0, (activeTime - activeStateDuration) / fadeDuration);

            if (activeTime >= activeStateDuration + fadeDuration)
            {
                Hide();
            }
        }
    }

    /// <summary>Список для хранения отображаемых элементов.</summary>
    private List<GUIPouringWindowElement> lstElements = new List<GUIPouringWindowElement>();
    /// <summary>
    /// The product id being tracked; SetMixtureData reads it, so it must be set before the
    /// container.
    /// </summary>
    private int pouredProductId;
    /// <summary>
    /// The quantity present when tracking started, subtracted from live quantities so the fluid row
    /// shows only what was added.
    /// </summary>
    private float startMixtureAmount;

    #region UI
    [Header("Window data")]
    [SerializeField]
    private AutoLocalizedText containerName;

    [SerializeField]
    private Image containerIcon;
    [SerializeField]
    private Transform contentParent;

    [SerializeField]
    private GUIPouringWindowElement elementPrefab;

    [SerializeField]
    private GUIPouringWindowElement mixtureElement;
    [SerializeField]
    private GUIPouringWindowElement fluidElement;
    #endregion
    #region Fading
    // Прозрачность неактивного состояния окна.
    [SerializeField]
    private float inactiveStateAlpha = 0.805f;
    // Продолжительность активного состояния окна.
    [SerializeField]
    private float activeStateDuration = 1;
    // Продолжительность эффекта затухания во время неактивного состояния окна.
    [SerializeField]
    private float fadeDuration = 3;

    // Продолжительность анимации объединения элементов жидкости.
    [SerializeField]
    private float mixtureJoinDuration = 0.3f;

    [Header("Window fading")]
    [SerializeField]
    private CanvasGroup fader;
    // Объект для подсвечивания при активном состоянии окна.
    [SerializeField]
    private Image activeHighlight;
    /// <summary>
    /// Seconds since the last SetActive or the start of a join animation.
    /// </summary>
    private float activeTime;

    private Coroutine animationRoutine;
    /// <summary>
    /// Blink sequences of the running join animation; SetActive kills them.
    /// </summary>
    private List<Sequence> animationTweens = new List<Sequence>();
    #endregion

    private Container targetContainer;
}

/// <summary>Обеспечивает отображение информации о переливании определённого продукта.</summary>
public class GUIPouringWindowElement : MonoBehaviour
{
    public CanvasGroup Fader { get { return fader; } }
    public float PouredAmount { get { return pouredAmount; } }

    /// <summary>
    /// Setting a non-null group loads its icon and localized name. Setting null leaves the previous
    /// icon and name in place for the PouredProducts setter to overwrite.
    /// </summary>
    public ProductGroup TargetProducts
    {
        get { return targetProducts; }
        private set 
        {
            targetProducts = value;

            if (targetProducts != null)
            {
                targetProductIcon.sprite = PresentationUtils.GetIcon(targetProducts);

                productName.StringID = "product_" + targetProducts.id;
                productName.Reload(string.Empty);
            }
        }
    }
    /// <summary>
    /// A row without a target group is a fluid row: the poured group fills its main icon and name,
    /// and the secondary icon is hidden. A row with a target shows the poured group only as the
    /// secondary icon.
    /// </summary>
    public ProductGroup PouredProducts
    {
        get { return pouredProducts; }
        private set 
        { 
            pouredProducts = value;

            if (TargetProducts == null)
            {
                pouredProductIcon.gameObject.SetActive(false);

                targetProductIcon.sprite = PresentationUtils.GetIcon(pouredProducts);
                productName.StringID = "product_" + pouredProducts.id;
                productName.Reload(string.Empty);
            }
            else 
            { 
                pouredProductIcon.gameObject.SetActive(true);
                pouredProductIcon.sprite = PresentationUtils.GetIcon(pouredProducts);
            }
        }
    }

    public bool Active { get { return gameObject.activeSelf; } }
    public bool IsFuildElement { get { return TargetProducts == null; } }


    public Sequence AnimationTween { get; private set; }

    public void Show() { gameObject.SetActive(true); }
    public void Hide() 
    { 
        // Деактивируем объект.
        gameObject.SetActive(false);

        // Сбрасываем сохранённые данные.
        lstDisplayedProducts.Clear();
        // A pouredAmount of −1 marks the row as holding no measured amount. Sources are cleared so
        // that a reused row starts empty.
        pouredAmount = -1;
    }

    public void SetData(ProductPart targetProduct, int pouredProductId)
    {
        if (targetProduct != null)
        {
            // TargetProducts is set before PouredProducts because the PouredProducts setter
            // branches on whether a target exists.
            TargetProducts = LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(targetProduct.ID);
            AddProduct(targetProduct);
        }
        else { TargetProducts = null; }

        PouredProducts = LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(pouredProductId);
    }
    
    /// <summary>Устанавливает информацию о перемещаемом жидком продукте.</summary>
    public void SetFluidData(int pouredProductId)
    {
        pouredAmount = -1; // Сброс отображаемого количества продукта при активации.
        Show();

        // The group is reassigned only when the id changes, which avoids reloading the icon and
        // name on every call.
        if (PouredProducts == null || PouredProducts.id != pouredProductId)
        {
            PouredProducts = LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(pouredProductId);
        }
    }

    /// <summary>Устанавливает информацию при выводе смеси. При выводе смеси количество всегда вычисляется как сумма количество всех содержащихся в ней продуктов.</summary>
    public void SetMixtureData(int mixtureId, float mixtureQuantity)
    {
        PouredProducts = LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(mixtureId);

        // The amount is stored so the join animation can read it back through PouredAmount.
        pouredAmount = mixtureQuantity;
        pouredProductQuantity.text = PresentationUtils.GetProductCountString(PouredProducts, mixtureQuantity);
    }

    /// <summary>Добавляет продукт в область отображаемых.</summary>
    public void AddProduct(ProductPart targetProduct)
    {
        if (targetProduct != null && lstDisplayedProducts.Contains(targetProduct) == false) { lstDisplayedProducts.Add(targetProduct); }
    }

    public void UpdateProductElement()
    {
        // Fluid rows are skipped because the window sets their amount directly. For source rows,
        // stats matching the poured group id are summed across all tracked parts, e.g. parts
        // holding 30 and 20 show 50.
        if (IsFuildElement == false)
        { 
            // Обновляем информацию о количестве выливаемого в контейнер продукта.
            float quantity = 0;
            foreach (var p in lstDisplayedProducts)
            {
                foreach (ProductPartStats stats in p.virtualProductPartStats)
                {
                    if (stats.productID == PouredProducts.id) { quantity += stats.quantity; }
                }
            }

            UpdateFluidElement(quantity);
        }
    }

    /// <summary>Обновляет информацию о выливаемой в контейнер жидкости.</summary>
    public void UpdateFluidElement(float amount)
    {
        // Negative differences, such as a live quantity below the rounded baseline, display as 0.
        if (amount < 0) { amount = 0; }
        pouredAmount = amount;
        pouredProductQuantity.text = PresentationUtils.GetProductCountString(PouredProducts, pouredAmount);
    }

    private float pouredAmount = -1;

    private List<ProductPart> lstDisplayedProducts = new List<ProductPart>();

    [SerializeField]
    private AutoLocalizedText productName;

    [SerializeField]
    private Image targetProductIcon;
    [SerializeField]
    private Image pouredProductIcon;

    public void FadeText(float value, float duration, bool animateName = true, bool animateQuantity = true)
    {
        // With both flags false, the previous AnimationTween is left unchanged.
        if (!animateName && !animateQuantity) { return; }

        AnimationTween = DOTween.Sequence();
        if (animateName) { AnimationTween.Join(productName.DOFade(value, duration)); }
        if (animateQuantity) { AnimationTween.Join(pouredProductQuantity.DOFade(value, duration)); }
    }

    [SerializeField]
    private Text pouredProductQuantity;

    [SerializeField]
    private CanvasGroup fader;

    private ProductGroup targetProducts;
    private ProductGroup pouredProducts;
}
