using System;
using UnityEngine;

namespace WarOfDice{
	/// <summary>
	/// Immutable point in spherical coordinates: phi is the longitude in [0, 2π), theta the
	/// colatitude from the +Z pole in [0, π]. x = r sinθ cosφ, y = r sinθ sinφ, z = r cosθ.
	/// </summary>
	public class SphericalCoordinate{
		private double r;
		private double phi;
		private double theta;

		public SphericalCoordinate(double r, double phi, double theta){
			this.r = r;
			this.phi = phi % (2 * Math.PI);
			if(this.phi < 0){
				this.phi += 2 * Math.PI;
			}
			this.theta = theta;
		}

		public static SphericalCoordinate fromVector3(Vector3 v){
			double r = Math.Sqrt((double)v.x * v.x + (double)v.y * v.y + (double)v.z * v.z);
			double theta = r == 0 ? 0 : Math.Acos(Math.Max(-1.0, Math.Min(1.0, v.z / r)));
			return new SphericalCoordinate(r, Math.Atan2(v.y, v.x), theta);
		}

		public Vector3 toVector3(){
			return new Vector3((float)(r * Math.Sin(theta) * Math.Cos(phi)), (float)(r * Math.Sin(theta) * Math.Sin(phi)), (float)(r * Math.Cos(theta)));
		}

		public double getR(){
			return r;
		}

		public double getPhi(){
			return phi;
		}

		public double getTheta(){
			return theta;
		}

		public float getPhiDegree(){
			return (float)(phi * 180 / Math.PI);
		}

		public float getThetaDegree(){
			return (float)(theta * 180 / Math.PI);
		}

		public SphericalCoordinate addPhi(double radians){
			return new SphericalCoordinate(r, phi + radians, theta);
		}

		public SphericalCoordinate addTheta(double radians){
			return new SphericalCoordinate(r, phi, theta + radians);
		}

		public override string ToString(){
			return "(r:" + r + ")(phi:" + getPhiDegree() + ")(theta:" + getThetaDegree() + ")";
		}
	}
}
