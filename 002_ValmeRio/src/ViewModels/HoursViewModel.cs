/*
 * Exposes one station's trading hours and id for display, reading both straight from the station
 * passed to the constructor.
 */
using System.Collections.Generic;
using ValmeRio.Models;

namespace ValmeRio.ViewModels
{
    public class HoursViewModel : VallaraViewModel
    {
        VallaraStationModel mStation;
        public List<TradingHourModel> Hours
        {
            get { return mStation.TradingHours; }
        }

        public int StationId
        {
            get { return mStation.StationId; }
        }

        public HoursViewModel(VallaraStationModel station)
        {
            mStation = station;
        }
    }
}
