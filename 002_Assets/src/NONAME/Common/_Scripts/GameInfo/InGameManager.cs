using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


using Assets.Scripts.Util;

public partial class InGameManager : MonoBehaviour
{
}
