/*
 * Swaps the materials on mesh renderers under objectList, except those under exceptions, between
 * one shared x-ray material and the materials they had at initialization. Start collects the
 * renderers and snapshots their materials into one flat array in renderer order.
 * SetStandardMaterials walks the same list in the same order to restore them, so neither the list
 * nor any renderer's material count may change between snapshot and restore. The enabled flag is
 * static, so it is shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class XrayHandler : MonoBehaviour
{
    public Material xRayMaterial;

    public static bool xrayIsEnabled;
    public GameObject[] objectList;
    public GameObject[] exceptions;
    private Material[] _standardMats;

    private List<MeshRenderer> _exceptionList;
    private List<MeshRenderer> _objectCollection;

    // Start is called before the first frame update
    void Start()
    {
        InitializeXRay();
    }

    public void InitializeXRay()
    {
        CollectMaterials();

        xrayIsEnabled = false;
        InitStandardMaterials();
    }

    private void OnToggleXray()
    {
        SwitchXrayOnOff();
    }

    private void CollectMaterials()
    {
        _exceptionList = new List<MeshRenderer>();

        if(exceptions.Length != 0)
        {
            foreach (GameObject g in exceptions)
            {
                MeshRenderer[] temp = g.GetComponentsInChildren<MeshRenderer>();

                foreach (MeshRenderer t in temp)
                {
                    _exceptionList.Add(t);
                }
            }
        }


        _objectCollection = new List<MeshRenderer>();
        foreach(GameObject g in objectList)
        {
            MeshRenderer[] temp = g.GetComponentsInChildren<MeshRenderer>();

            foreach (MeshRenderer t in temp)
            {
                // Renderers under an exception object are skipped even when they are also under a
                // listed object. A renderer reached through two overlapping listed objects is
                // added twice.
                if (!_exceptionList.Contains(t))
                {
                    _objectCollection.Add(t);
                }
            }
        }
    }

    public void SwitchXrayOnOff()
    {
        if(xrayIsEnabled)
        {
            SetStandardMaterials();
        }
        else
        {
            SetXrayMaterials();
        }
    }

    public void SetXrayMaterials()
    {
        xrayIsEnabled = true;
        foreach (var mesh in _objectCollection)
        {
            // The materials getter returns a copy, so the edited array must be assigned back for
            // the change to take effect.
            Material[] matArrays = mesh.materials;
            for (int j = 0; j < matArrays.Length; j++)
            {
                matArrays[j] = xRayMaterial;
            }
            mesh.materials = matArrays;
        }
    }
    public void SetStandardMaterials()
    {
        xrayIsEnabled = false;
        int temp = 0;
        foreach (var mesh in _objectCollection)
        {
            Material[] matArrays = mesh.materials;
            for (int j = 0; j < matArrays.Length; j++)
            {
                // temp is a running index into the snapshot. It advances in the same renderer and
                // slot order that InitStandardMaterials used to fill it.
                matArrays[j] = _standardMats[temp];
                temp += 1;
            }
            mesh.materials = matArrays;
        }
    }

    private void InitStandardMaterials()
    {
        int size = 0;

        // The first pass only counts slots to size the flat array.
        foreach (var mesh in _objectCollection)
        {
            size += mesh.materials.Length;
        }

        _standardMats = new Material[size];

        int matCount = 0;

        foreach (var mesh in _objectCollection)
        {
            Material[] matArrays = mesh.materials;
            for (int j = 0; j < matArrays.Length; j++)
            {
                _standardMats[matCount] = matArrays[j];
                matCount++;
            }
        }
    }

}
