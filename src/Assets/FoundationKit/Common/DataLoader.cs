/*
 * Base for data sources that report through three delegate fields; the base loadData only raises
 * onStartLoading, and raising onGeneralDataLoaded or onFailed is left to subclasses.
 */
using UnityEngine;

namespace QuizMaker
{
    public class DataLoader : MonoBehaviour
    {
        public delegate void OnGeneralDataLoaded(GeneralData data);
        public OnGeneralDataLoaded onGeneralDataLoaded;

        public delegate void OnStartLoading();
        public OnStartLoading onStartLoading;

        public delegate void OnFailed();
        public OnFailed onFailed;

        public virtual void loadData()
        {
            if(onStartLoading != null) {
                onStartLoading();
            }
        }
    }
}
