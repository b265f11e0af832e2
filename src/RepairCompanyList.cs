/*
 * Holds the hireable companies and the selected index and company. Get wraps an offset from the
 * selected index around the list, and SelectNext and SelectPrev use it to step and store both the
 * index and the company.
 */
using System.Collections.Generic;
using UnityEngine;
using LanleTix;

public class RepairCompanyList : Singleton<RepairCompanyList>
{
    [SerializeField]
    RepairCompany selectedToHire;

    [SerializeField]
    int selectedCompanyID;

    public List<RepairCompany> AvibleCompany = new List<RepairCompany>();

    public RepairCompany SelectedToHire
    {
        get
        {
            // Falls back to the first company; an empty list logs an error and returns null.
            if (selectedToHire == null)
            {
                try
                {
                    selectedToHire = AvibleCompany[0];
                }
                catch
                {
                    Debug.LogError("Empty RepairCompanyList, Attach companies in inspector");
                }
            }
            return selectedToHire;
        }

        set
        {
            selectedToHire = value;
        }
    }

    public int SelectedCompanyID
    {
        get
        {
            return selectedCompanyID;
        }

        set
        {
            // Wraps by the list size, so 5 with three companies becomes 2.
            selectedCompanyID = value % AvibleCompany.Count;
        }
    }

    public RepairCompany Get(int positionModifier, bool setToHire = false)
    {
        int tmp = SelectedCompanyID + positionModifier;

        #region %

        // Example with three companies: index 2 plus 1 gives 3 % 3 = 0, and index 0 minus 1 loops
        // -1 + 3 = 2; zero is kept as is.
        if (tmp > 0)
        {
            tmp %= AvibleCompany.Count;
        }
        else
        {
            while (tmp < 0)
            {
                tmp += AvibleCompany.Count;
            }
        }

        #endregion

        if (setToHire)
        {
            SelectedCompanyID = tmp;
            SelectedToHire = AvibleCompany[tmp];
            Debug.Log("Selected Company ID: " + tmp);
        }

        return AvibleCompany[tmp];
    }

    public void SelectNext()
    {
        Get(1, true);
    }

    public void SelectPrev()
    {
        Get(-1, true);
    }
}
