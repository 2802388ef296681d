using UnityEngine;
using System;

/// <summary>
/// Smooths latitude and longitude separately, each with its own one-dimensional position/velocity
/// Kalman filter; both trackers are created lazily from the first accepted fix.
/// </summary>
public sealed class GPSKalmanFilter {
	private Kalmen1DFilter mLatitudeTracker;
	private Kalmen1DFilter mLongitudeTracker;

	/// <summary>
	/// Fixes whose latitude and longitude both move by no more than MinDeltaGPS, or where either
	/// moves by MaxDeltaGPS or more, are dropped. With DEG_TO_METER that is roughly 1.1 m and 1.1
	/// km.
	/// </summary>
	public readonly static double MinDeltaGPS = 0.00001d;
	public readonly static double MaxDeltaGPS = 0.01d;

	//кол-во метров в одном градусе
	public readonly static double DEG_TO_METER = 111225;
	//градусов в одном метре
	public readonly static double METER_TO_DEG = 1d / DEG_TO_METER;


	private static readonly double TIME_STEP = 1;
	/// <summary>
	/// Process noise for the trackers, expressed in degrees: 4 * METER_TO_DEG is about 0.000036
	/// degrees.
	/// </summary>
	private static readonly double COORDINATE_NOISE = 4 * METER_TO_DEG;  //4 метра
	private static readonly double ALTITUDE_NOISE = 10;

	private double _oldLatitude { get; set; }
	private double _oldLongitude { get; set; }
	private double _oldTimestamp { get; set; }

	public double LatitudeFromInput { get; set; }
	public double LongitudeFromInput { get; set; }
	public double Latitude { get; set; }
	public double Longitude { get; set; }
	public double Accuracy { get; set; }
	public float TimeMovingSec { get; private set; }

	/// <summary>
	/// Never null by default, so ProcessLocationInfoForMobile can invoke it without a check;
	/// assigning null would make that call throw.
	/// </summary>
	public Action<float, float> CallbackChangeLocation = (float diffMeters, float diffTime) => { };


	/// <summary>
	/// Only stores the raw input; the filter, Latitude, Longitude and the callback are left
	/// untouched.
	/// </summary>
	public void ProcessLocationInfoForDesktop(float x, float y) {
		LatitudeFromInput = x;
		LongitudeFromInput = y;
	}

	public void ProcessLocationInfoForMobile(LocationInfo locationInfo) {
		// Rejected fixes leave the timestamp unchanged. A fix too far away becomes the stored old
		// position and drops the trackers, so the next fix near it seeds them again.
		if (!IsLocationChangeValidate(locationInfo)) {
			return;
		}

		double accuracy = locationInfo.horizontalAccuracy;

		double nextCoordinate = locationInfo.latitude;
		// horizontalAccuracy is in metres, so it is converted to degrees to match the filtered
		// coordinate.
		double variance = accuracy * METER_TO_DEG;

		// Must run before _oldLatitude/_oldLongitude are overwritten below, otherwise the distance
		// would always be zero.
		float diffInMeters = GetDiffInMeters(locationInfo);

		// The first accepted fix seeds the tracker with zero velocity and the fix's own variance.
		if (mLatitudeTracker == null) {
			mLatitudeTracker = new Kalmen1DFilter(TIME_STEP, COORDINATE_NOISE);
			mLatitudeTracker.setState(nextCoordinate, 0.0, variance);
		}
		mLatitudeTracker.predict(0);
		mLatitudeTracker.update(nextCoordinate, variance);

		nextCoordinate = locationInfo.longitude;
		// A degree of longitude shrinks with cos(latitude), so a metre is more degrees of it, e.g.
		// at 60° the variance is twice that of latitude.
		variance = accuracy / Math.Cos(locationInfo.latitude * Mathf.Deg2Rad) * METER_TO_DEG;

		if (mLongitudeTracker == null) {
			mLongitudeTracker = new Kalmen1DFilter(TIME_STEP, COORDINATE_NOISE);	
			mLongitudeTracker.setState(nextCoordinate, 0.0, variance);
		}

		mLongitudeTracker.predict(0);
		mLongitudeTracker.update(nextCoordinate, variance);

		_oldLatitude = locationInfo.latitude;
		_oldLongitude = locationInfo.longitude;

		// On the first fix the old timestamp is seeded with the current one, so TimeMovingSec
		// starts at 0 rather than a full epoch time.
		if (_oldTimestamp == 0) {
			_oldTimestamp = locationInfo.timestamp;
		}
		TimeMovingSec = (float)(locationInfo.timestamp - _oldTimestamp);
		_oldTimestamp = locationInfo.timestamp;

		// A second predict step, taken after the update, so the reported position is already
		// projected one TIME_STEP ahead.
		mLatitudeTracker.predict(0);
		Latitude = mLatitudeTracker.getPosition();


		mLongitudeTracker.predict(0);
		Longitude = mLongitudeTracker.getPosition();

		// Only the latitude tracker's covariance is used for Accuracy, converted back from degrees
		// to metres.
		Accuracy = (float)(mLatitudeTracker.getAccuracy() * DEG_TO_METER);

		CallbackChangeLocation(diffInMeters, TimeMovingSec);
	}

	private bool IsLocationChangeValidate(LocationInfo locationInfo) {
		// With no stored fix yet (both zero), any fix is accepted, including a 0,0 reading.
		if (_oldLatitude == 0 && _oldLongitude == 0) return true;

		bool locationExist = locationInfo.latitude != 0 && locationInfo.longitude != 0;
		bool minRouteLength = Math.Abs(locationInfo.latitude - _oldLatitude) > MinDeltaGPS || Math.Abs(locationInfo.longitude - _oldLongitude) > MinDeltaGPS;
		bool maxRouteLength = Math.Abs(locationInfo.latitude - _oldLatitude) < MaxDeltaGPS && Math.Abs(locationInfo.longitude - _oldLongitude) < MaxDeltaGPS;

		if (locationExist && !maxRouteLength) {
			_oldLatitude = locationInfo.latitude;
			_oldLongitude = locationInfo.longitude;
			mLatitudeTracker = null;
			mLongitudeTracker = null;
		}

		return locationExist && minRouteLength && maxRouteLength;
	}

	private float GetDiffInMeters(LocationInfo locationInfo) {
		float diffLatitude = (float)(Math.Abs(locationInfo.latitude - _oldLatitude) * DEG_TO_METER);
		float diffLongitude = (float)(Math.Abs(locationInfo.longitude - _oldLongitude) * DEG_TO_METER * Math.Cos(locationInfo.latitude * Mathf.Deg2Rad));

		return Mathf.Sqrt(diffLatitude * diffLatitude + diffLongitude * diffLongitude);
	}
}
















/// <summary>
/// State is [position, velocity]. mP* is the 2x2 error covariance and mQ* is the process noise; b
/// and c are the off-diagonal terms.
/// </summary>
public sealed class Kalmen1DFilter {

	// Matrix for deltaTime
	private double mt;

	private double mt2;
	private double mt2d2;
	private double mt3d2;
	private double mt4d4;

	// Matrix for processNoise
	private double mQa;
	private double mQb;
	private double mQc;
	private double mQd;

	// Vector
	private double mXa;
	private double mXb;

	// Matrix
	private double mPa;
	private double mPb;
	private double mPc;
	private double mPd;




	/// <summary>
	/// Covariance is seeded from the measurement noise scaled like the process model, not from an
	/// identity matrix.
	/// </summary>
	public void setState(double position, double velocity, double noise) {
		mXa = position;
		mXb = velocity;
	
		double measurementVariance = noise * noise;
		mPa = measurementVariance * mt4d4;
		mPb = measurementVariance * mt3d2;
		mPc = mPb;
		mPd = measurementVariance * mt2;
	}

	/// <summary>
	/// Standard scalar measurement update; noise is a standard deviation and is squared here.
	/// </summary>
	public void update(double position, double noise) {
		double measurementVariance = noise * noise;
		double inn = position - mXa; //MEASUREMENT INNOVATION = POSITION - (PREDICTION + BIAS)*

		/* INNOVATION COVARIANCE = PROCESS ERROR COVARIANCE(POSTERIORI ESTIMATE)*/
		double oinn = 1 / (mPa + measurementVariance);

		/* APOSTERIORI STATE ESTIMATE = 
			SYMMETRICAL KALMAN GAIN *
			(MEASUREMENT - A_PRIORI MEASUREMENT ESTIMATE)*/
		double la = mPa * oinn;
		double lc = mPc * oinn;
		mXa = mXa + la*inn;
		mXb = mXb + lc*inn;

		/* APOSTERIORI ESTIMATE COVARIANCE = 
			PROCESS ERROR COVARIANCE * 
			(IDENTITY MATRIX - SYMMETRICAL KALMAN GAIN) * 
			PROCESS ERROR COVARIANCE*/
		double t11 = mPa - la * mPa;
		double t12 = mPb - la * mPb;
		double t21 = mPc - lc * mPa;
		double t22 = mPd - lc * mPb;

		mPa = t11;
		mPb = t12;
		mPc = t21;
		mPd = t22;
	}

	/// <summary>
	/// Advances the state one TIME_STEP under constant acceleration and grows the covariance by Q.
	/// </summary>
	public void predict(double acceleration) {
		mXa = mXa + mXb * mt + acceleration * mt2d2;
		mXb = mXb + acceleration * mt;

		double t12 = mPd * mt;
		double t11 = mPb + t12;
		double Pa = mPa + mt * (mPc + t11) + mQa;
		double Pb = t11 + mQb;
		double t21 = mPc + t12;
		double Pc = t21 + mQc;
		double Pd = mPd + mQd;

		mPa = Pa;
		mPb = Pb;
		mPc = Pc;
		mPd = Pd;
	}

	public double getPosition() {
		return mXa;
	}

	public double getVelocity() {
		return mXb;
	}

	/// <summary>
	/// Reads the velocity variance divided by dt², not the position variance mPa.
	/// </summary>
	public double getAccuracy() {
		return Math.Sqrt(mPd / mt2);
	}

	

	//Дискретизации линейно-дискретного уравнения Калмана (LDKF) процесса. Предпосылки: 
	//1) Для описания эволюции состояний процесса используется линейное стохастическое дифференциальное уравнение (SDE) 
	//2) Снапшоты (т.е. дискретные частоты) измерения процесса доступны. 
	//Решение: LDKF (ae движения объектов, наблюдаемых с помощью радарных или сонарных систем). или движения покупателей супермаркетами.
	public Kalmen1DFilter(double timeStep, double processNoise) {
		//для жпс процесса я должен выбрать : тайм степ - это то, как часто у меня новые данные с жпс датчика, 
		//что-то около секунды, ну возможно чаще.
		mt = timeStep;

		//ну тут все эти константы, искючительно удобства в вычислении (делать тут для pc ровный хрен) 
		mt2 = mt* mt;
		// Precomputed dt powers: with the timeStep of 1 used above, mt2d2 = 0.5, mt3d2 = 0.5 and
		// mt4d4 = 0.25.
		mt2d2 = mt2 / 2;
		mt3d2 = mt2 * mt / 2;
		mt4d4 = mt2 * mt2 / 4;

		//noise - стало быть,какие ошибки у нас могут возникнуть в вычислениях
		double processVariance = processNoise * processNoise;

		//еще несколько констант делаем для облегчения вычислений, 
		//матрица нашей ошибки вычислений. Ковариация процесса Q, не путаем заглавные буквы латинского алфавита
		mQa = processVariance * mt4d4;
		mQb = processVariance * mt3d2;
		mQc = mQb;
		mQd = processVariance * mt2;

		//матрица нашей ошибки
		mPa = mQa;
		mPb = mQb;
		mPc = mQc;
		mPd = mQd;
	}

}
