/*
 * Freezes a product or fluid model into a static display and links it to its product group. Start
 * finds the child product, fluid, transporter and container components, then looks up the group by
 * an ID parsed from the product's or fluid's object name. It then disables container breaking,
 * removes any UpdateTransform, makes every rigidbody kinematic and activates the fluid. Update
 * reruns that setup every tenth frame whenever the fluid object has been switched off.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;
using Random = UnityEngine.Random;
using LanleTix;

public class FluidsColorsDataParent : MonoBehaviour
{
    public ProductGroup Group { get; private set; }
    public VirtualProductTransporter Transporter { get; private set; }
    public Container Container { get; private set; }
    public ProductPart Product { get; private set; }
    public InfiniteFluidProduct Fluid { get; private set; }

    /// <summary>
    /// True only when neither a ProductPart nor an InfiniteFluidProduct child was found; before
    /// Start runs, both are null, so it also reads true.
    /// </summary>
    public bool IsRecipeData
    {
        get { return Product == null && Fluid == null; }
    }

    public int GroupID
    {
        get
        {
            // Stays -1 only when neither part exists; a non-numeric name makes int.TryParse write
            // 0, so "12" gives 12 but "Milk" gives 0.
            var id = -1;
            if (Product != null)
            {
                int.TryParse(Product.name, out id);
            }
            else if (Fluid != null)
            {
                int.TryParse(Fluid.name, out id);
            }

            return id;
        }
    }

    private void Start()
    {
        this.Product = GetComponentInChildren<ProductPart>(true);
        this.Fluid = GetComponentInChildren<InfiniteFluidProduct>(true);
        this.Transporter = GetComponentInChildren<VirtualProductTransporter>(true);
        this.Container = GetComponentInChildren<Container>(true);
        // Must follow the two lookups above, because GroupID reads Product and Fluid.
        this.Group = ProductsManager.Me.GetProductGroup(this.GroupID);
        this.Initialize();
    }

    private void Initialize()
    {
        var updateTransform = GetComponentInChildren<UpdateTransform>();
        var rigidbodies = GetComponentsInChildren<Rigidbody>();

        if (this.Container != null)
        {
            this.Container.PhysicsController.CanBreak = false;
        }

        if (updateTransform != null)
        {
            Destroy(updateTransform);
        }

        foreach (var rb in rigidbodies)
        {
            rb.isKinematic = true;
        }

        if (this.Fluid != null)
        {
            this.Fluid.gameObject.SetActive(true);
        }
    }

    private void Update()
    {
        // The fluid is checked only on frames divisible by 10, so at frame 30 an inactive fluid is
        // reactivated and the freezing steps are repeated.
        if (Time.frameCount % 10 == 0 && this.Fluid != null && !this.Fluid.gameObject.activeSelf)
        {
            this.Initialize();
        }
    }
}
