/*
 * Scene lookup helpers for cook school checks: product parts inside a container, and containers
 * filtered by id.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public static class CookSchoolUtils
{
    public static List<ProductPart> GetProductPartsOfIdsFromContainer(Container container, int[] acceptedProducts)
    {
        var allparts = container.MovablesRecursive.Where(x => x is ProductPart).Select(x => x as ProductPart).ToList();

        // An empty id array means no filter here, unlike the container lookups, where it matches
        // nothing.
        if (acceptedProducts.Length > 0)
            allparts = allparts.Where(x => acceptedProducts.Contains(x.ID)).ToList();

        return allparts;
    }

    public static IEnumerable<Container> FindContainers()
    {
        return GameObject.FindObjectsOfType<Container>();
    }
    public static IEnumerable<Container> FindContainersOfIds(int[] acceptedContainers)
    {
        return GameObject.FindObjectsOfType<Container>().Where(x => acceptedContainers.Contains(x.id));
    }
    public static Container FindContainerOfIds(int[] acceptedContainers)
    {
        // Returns null when no container matches; when several match, FindObjectsOfType order
        // decides which comes first.
        return GameObject.FindObjectsOfType<Container>().Where(x => acceptedContainers.Contains(x.id)).FirstOrDefault();
    }
}
