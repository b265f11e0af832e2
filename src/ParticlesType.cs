/// <summary>
/// Which stain particles are spawned: fluid ones or product ones.
/// </summary>
public enum ParticlesType
{
    Fluid,
    Product
}
