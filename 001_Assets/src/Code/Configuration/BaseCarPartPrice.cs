/*
 * Holds an unsigned price in a serialized private field, readable only through a getter.
 */
using System;
using GenerationAttributes;
using UnityEngine;

namespace Assets.Code.Configuration
{
    [Generate]
    [Serializable]
    public partial struct BaseCarPartPrice
    {
        [SerializeField] private uint _value;
        public uint value => _value;
    }
}
