/*
 * Drives an orbit camera rig that also runs in the editor. The rig is a root object, a child that
 * sets height, a grandchild that sets pitch and yaw, and the camera, which is pushed back along
 * its local Z by a distance. Each Update does four things in order. It stores a preset if asked,
 * then builds the rig once if asked. Then, while active, it writes to the transforms and the
 * Camera only those settings whose value differs from the one last applied. Last, it loads any
 * preset marked for use.
 */
using System.Collections.Generic;
using UnityEngine;


[ExecuteInEditMode]
public class CameraProdusser : MonoBehaviour
{
    /// <summary>
    /// Gates the per-frame sync. The component added to the new root gets it set to true, and the
    /// sync needs _h_tr, _rot_tr, _cam_tr and _cam all assigned.
    /// </summary>
    public bool _active;

    [System.Serializable]
    public class MyPrefs
    {
        public Transform _h_tr;
        public Transform _rot_tr;

        public Camera _cam;
        public Transform _cam_tr;

        public bool create_structure;
    }
    public MyPrefs _my_prefs;

    [System.Serializable]
    public class CamProdPref
    {
        public float _height;
        /// <summary>
        /// Each *_last field holds the value last written to the rig, so an unchanged setting is
        /// skipped. They start at 0, so a setting left at 0 is not written on the first pass; the
        /// rig build already zeroes those transforms.
        /// </summary>
        [HideInInspector] public float _height_last;

        public float _rot_around;
        [HideInInspector] public float _rot_around_last;

        /// <summary>
        /// Pitch in degrees about the rotator's local X axis.
        /// </summary>
        [Range(-90, 90)]public float _angle;
        [HideInInspector] public float _angle_last;

        public float _distance;
        [HideInInspector] public float _distance_last;

        [HideInInspector] public float _cam_fov_last;
        [Range(1, 180)] public float _cam_fov = 60;
    }
    public CamProdPref _cameraPropertys;

    [System.Serializable]
    public class CPPP_container
    {
        [SerializeField] public List<CPP_Preset> _presets;

        /// <summary>
        /// Stores a new preset holding a copy of the five live settings and the given root
        /// position. The name is left unset and the copy's *_last fields stay 0. _presets must
        /// already exist.
        /// </summary>
        public void SetNew(CamProdPref _cppp, Vector3 pos)
        {
            CPP_Preset newP = new CPP_Preset
            {
                valuses = new CamProdPref
                {
                    _angle = _cppp._angle,
                    _cam_fov = _cppp._cam_fov,
                    _distance = _cppp._distance,
                    _height = _cppp._height,
                    _rot_around = _cppp._rot_around
                },
                father_pos = pos
            };
            _presets.Add(newP);
        }



    }
    public CPPP_container presets;

    [System.Serializable]
    public class CPP_Preset
    {
        public string name;
        public CamProdPref valuses = new CamProdPref();
        public Vector3 father_pos;
        public bool use_this;
    }


    [Space(20)]
    public bool _newPreset;

    void Update()
    {
        if (_newPreset)
        {
            // On the rig root, this is the root's world position, which a preset restores when
            // loaded.
            presets.SetNew(_cameraPropertys, this.transform.position);
            _newPreset = false;
        }

        if (_my_prefs.create_structure)
        {
            
            // Builds root, then hight, then rotatorXY at the camera's position with zero
            // rotations, taking the Camera from this object.
            _my_prefs._cam = GetComponent<Camera>();
            _my_prefs._cam_tr = this.transform;
            GameObject father = new GameObject("CameraProdusser");
            father.transform.position = _my_prefs._cam_tr.position;
            father.transform.localEulerAngles = Vector3.zero;
            GameObject hight = new GameObject("hight");
            hight.transform.SetParent(father.transform);
            hight.transform.localPosition = Vector3.zero;
            hight.transform.localEulerAngles = Vector3.zero;
            _my_prefs._h_tr = hight.transform;
            GameObject rotator = new GameObject("rotatorXY");
            rotator.transform.SetParent(_my_prefs._h_tr);
            rotator.transform.localPosition = Vector3.zero;
            rotator.transform.localEulerAngles = Vector3.zero;
            _my_prefs._rot_tr = rotator.transform;

            // The camera becomes a child of rotatorXY at its local origin, so it sits on the pivot
            // until a distance is applied.
            _my_prefs._cam_tr.SetParent(_my_prefs._rot_tr);
            _my_prefs._cam_tr.localPosition = Vector3.zero;
            _my_prefs._cam_tr.localEulerAngles = Vector3.zero;

            // Moves this component onto the new root. The copy gets the same MyPrefs, CamProdPref
            // and container objects, so both share them, and it starts active.
            var newComponent = father.AddComponent<CameraProdusser>();

            newComponent._my_prefs = _my_prefs;
            newComponent._cameraPropertys = _cameraPropertys;
            newComponent.presets = presets;
            newComponent._active = true;

            // Removing this component does not stop the method. Clearing the flag on the shared
            // MyPrefs keeps the new component from building a second rig.
            DestroyImmediate(this);
            
            _my_prefs.create_structure = false;
        }


        if (_active)
        {
            if (_cameraPropertys._height_last != _cameraPropertys._height)
            {
                // Height moves the hight child along its local Y axis.
                _my_prefs._h_tr.localPosition = new Vector3(0, _cameraPropertys._height, 0);
                _cameraPropertys._height_last = _cameraPropertys._height;
            }
            if (_cameraPropertys._rot_around_last != _cameraPropertys._rot_around)
            {
                // Yaw and pitch share rotatorXY, so each writes its own Euler component, reads the
                // other back from the transform and forces Z to 0. Example: angle 30 and
                // rot_around 45 give (30, 45, 0).
                _my_prefs._rot_tr.localEulerAngles = new Vector3(_my_prefs._rot_tr.localEulerAngles.x, _cameraPropertys._rot_around, 0);
                _cameraPropertys._rot_around_last = _cameraPropertys._rot_around;
            }
            if (_cameraPropertys._angle_last != _cameraPropertys._angle)
            {
                _my_prefs._rot_tr.localEulerAngles = new Vector3(_cameraPropertys._angle, _my_prefs._rot_tr.localEulerAngles.y, 0);
                _cameraPropertys._angle_last = _cameraPropertys._angle;
            }
            if(_cameraPropertys._distance_last != _cameraPropertys._distance)
            {
                // Example: distance 5 puts the camera at local (0, 0, -5), behind the pivot along
                // the rotator's facing.
                _my_prefs._cam_tr.localPosition = new Vector3(0, 0, -_cameraPropertys._distance);
                _cameraPropertys._distance_last = _cameraPropertys._distance;
            }
            if(_cameraPropertys._cam_fov_last != _cameraPropertys._cam_fov)
            {
                _my_prefs._cam.fieldOfView = _cameraPropertys._cam_fov;
                _cameraPropertys._cam_fov_last = _cameraPropertys._cam_fov;
            }


            // Loads a ticked preset by moving the root and overwriting the live settings. The sync
            // above has already run, so the new values reach the rig on the next Update. use_this
            // is cleared so the load runs once. If several presets are ticked, the last one in the
            // list wins.
            for (int i = 0; i < presets._presets.Count; i++)
            {
                if (presets._presets[i].use_this)
                {
                    this.transform.position = presets._presets[i].father_pos;
                    // Copies the preset's values into the live settings, so later edits to the
                    // live settings do not change that preset.
                    _cameraPropertys._height = presets._presets[i].valuses._height;
                    _cameraPropertys._rot_around = presets._presets[i].valuses._rot_around;
                    _cameraPropertys._angle = presets._presets[i].valuses._angle;
                    _cameraPropertys._distance = presets._presets[i].valuses._distance;
                    _cameraPropertys._cam_fov = presets._presets[i].valuses._cam_fov;
                    presets._presets[i].use_this = false;
                }
            }

        }
    }

}
