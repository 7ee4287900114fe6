/*
 * Callback signature for enemy spawns; ref lets a handler replace the caller's list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

    public delegate void OnEnemySpawnHandle(object sender, ref List<Enemy> list);
