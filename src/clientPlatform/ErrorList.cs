/*
 * Collects validation errors in an array that grows by one per failed check, keeping the order the
 * checks ran in. Length tells callers whether any check failed.
 */
using System;
using System.Linq;

namespace clientPlatform {
	public class ErrorList {
	
		/// <summary>
		/// Starts as an empty array, so Length is 0 before any check.
		/// </summary>
		public Error[] lista;
		
		public ErrorList(){
			lista=new Error [0];
		}
		
		public void rejectIfEmpty(string valor,Error numError){
			if (valor==null || valor.Trim().Length==0){
				Error [] nuevaList = new Error [lista.Length+1];
				for (int i=0;i<lista.Length;i++){
					nuevaList[i]=lista[i];
				}
				nuevaList[nuevaList.Length-1]=numError;
				lista=nuevaList;
			}
		}	
		
		public void rejectIfNotEmail(string valor,Error numError){
			// Only checks that some '@' and some '.' appear anywhere: "a@b" is rejected, while
			// "x.y@z" passes.
			if (valor==null || valor.Trim().Length==0 || !valor.Contains("@") || !valor.Contains(".")){
				Error [] nuevaList = new Error [lista.Length+1];
				for (int i=0;i<lista.Length;i++){
					nuevaList[i]=lista[i];
				}
				nuevaList[nuevaList.Length-1]=numError;
				lista=nuevaList;
			}
		}		
		
		public void addError(Error numError){
			Error [] nuevaList = new Error [lista.Length+1];
			for (int i=0;i<lista.Length;i++){
				nuevaList[i]=lista[i];
			}
			nuevaList[nuevaList.Length-1]=numError;
			lista=nuevaList;
		}
		
		public int Length(){
			return lista.Length;
		}
	}
}
