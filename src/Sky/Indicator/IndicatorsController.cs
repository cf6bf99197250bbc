/*
 * Points an off-screen indicator (a copy of the prefab, under the canvas) at each target added.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sky.Indicator
{
    public class IndicatorsController : MonoBehaviour
    {
        /// <summary>
        /// The last IndicatorsController to wake becomes instance.
        /// </summary>
        public static IndicatorsController instance;

        public OffScreenIndicator indicatorPrefab;
        public Canvas canvas;
        public Camera myCamera;

        [Space(8)]
        public Vector2 outScreenOffset = new Vector2(25f, 25f);
        public Vector2 edgeOffset = new Vector2(50f, 50f);

        List<OffScreenIndicator> indicators = new List<OffScreenIndicator>();

        void Awake()
        {
            instance = this;
        }

        public void AddTarget(Transform target)
        {
            // A target that already has an indicator is ignored, so adding it twice makes no
            // second copy.
            foreach (OffScreenIndicator indicator in indicators)
            {
                if (indicator.target == target)
                    return;
            }

            // Parenting under the canvas puts the copy in that canvas's UI space.
            OffScreenIndicator newIndicator = Instantiate(indicatorPrefab, canvas.transform);
            newIndicator.StartIndicating(target, myCamera, canvas, outScreenOffset, edgeOffset);
            indicators.Add(newIndicator);
        }
    }
}
