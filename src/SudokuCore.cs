/*
 * Generates a 9×9 Sudoku puzzle of a chosen difficulty and keeps the player's grid alongside it.
 * The seeded constructor sets the random seed and derives, from the level, a target count of
 * givens and a minimum number of givens per row and column. genSuduku then places eleven random
 * non-conflicting clues, solves them by backtracking, relabels the digits and removes cells while
 * the answer stays unique. Three grids are shared: orginData holds the generated puzzle,
 * resultData the full solution, and sudokuData the grid the player edits through set,
 * makeToInitData and the checks. The order in which cells are tried for removal depends on the
 * level through next.
 */
using UnityEngine;
using System.Collections.Generic;
public class SudokuCore {

	//原始数据
	private int[,] orginData;
	//解开的数独
	private int[,] resultData;

	//当前关卡要求的总格子数
	private int minFilled;
	//当前关卡每个格子最小的已知格子数
	private int minKnow;
	//当前关卡id
	private int level;

	//玩家了数据
	private int[,] sudokuData = new int[9, 9];
	Random ran = new Random ();

	public SudokuCore() {}

	/**
	 * 
	 * @param seed
	 * @param level
	 */
	public SudokuCore(int seed,int level) {
		// Every random draw made during generation goes through GameUtils after this call.
		GameUtils.SetSeed(seed);
		// Any level outside 1..5 falls back to 3.
		if (level < 1 || level > 5) {
			this.level = 3;
		}
		else {
			this.level = level;
		}
		switch (this.level) {
		case 1:
		case 2:
			//随机层数45-55
			int i=GameUtils.nextInt(10);
			if(i>4)
				minKnow=5;
			else
				minKnow=4;
			// minFilled is the count of givens at which digging stops; e.g. i = 7 gives 52 givens
			// and, since 7 > 4, a floor of 5 givens in every row and column.
			minFilled=45+i;
			break;
		case 3:
			minFilled=31+GameUtils.nextInt(10);
			minKnow=3;
			//逗比难度
			break;
		case 4:
			minFilled=17+GameUtils.nextInt(10);
			minKnow=2;
			break;
		case 5:
			Debug.Log("最高难度");
			// Level 5 digs toward 17 givens with no row or column floor, limited only by
			// uniqueness and by one full pass of the traversal.
			minFilled=17;
			minKnow=0;
			break;
			
		default:
			break;
		}
		genSuduku();
		orginData=new int[9,9];
		// Keeps the generated puzzle in orginData, which isKnownCell and makeToInitData read.
		GameUtils.arraycopy(sudokuData,ref orginData);
	}

	/**
	 * 生成数独
	 */
	public void genSuduku()
	{
		//生成随机初始点
		int i=GameUtils.nextInt(9);
		int j=GameUtils.nextInt(9);
		int startI=i,startJ=j;
		// n counts filled cells: after solving, all 81 are filled, and each removal moves n toward
		// minFilled.
		int n=9*9;
		//逻辑提示已知数独
		genShuduKnow(11);
		//尝试破解这个数独
		if(solve(sudokuData,true))
		{
			// solve with flag true stored the solved grid in resultData. It is copied into
			// sudokuData, relabelled, then copied back so that the solution matches the relabelled
			// digits.
			GameUtils.arraycopy(resultData,ref sudokuData);
			//等价变换
			sudokuData=equalChange(sudokuData);
			GameUtils.arraycopy(sudokuData,ref resultData);
			do
			{
				//这一步为了防止这一点中最小的已知点为当前数独的最小点，坑人
				int t=getMinknow(sudokuData, i,j);
				//是否是唯一解，取最少格子
				if(isOnlyAnswer(sudokuData,i,j)&&t>=minKnow)
				{
					sudokuData[i,j]=0;
					n--;
				}
				Point p=next(i, j);
				i=p.x;j=p.y;
				// Skips cells that are already blank. For the fixed traversals of levels 3 to 5,
				// landing back on the start cell ends the pass.
				while(sudokuData[i,j]==0&&(startI!=i||startJ!=j))
				{
					p=next(i, j);
					i=p.x;j=p.y;
				}
				//简单和普通难度之间取值的差异
				if(level==1||level==2)
				{
					// Levels 1 and 2 jump at random, so they step off the start cell; the do-while
					// test then stays true and digging ends only when n reaches minFilled.
					while(i==startI&&j==startJ)
					{
						p=next(i, j);
						i=p.x;j=p.y;
					}
				}
			}
			//最少的格子数和遍历其完成
			while(n>minFilled&&(startI!=i||startJ!=j));
		}
		//完成部分
		else
		{
			// The unsolvable clues are cleared before the retry, or they pile up until no digit fits.
			sudokuData = new int[9, 9];
			genSuduku();
		}
	}

	/**
	 * 逻辑遍历算法
	 * @param x
	 * @param y
	 * @return
	 */
	public Point next(int x, int y)
	{
		// By level, the next cell is random for 1–2. Level 4 follows a snake, left to right on
		// even rows and right to left on odd ones, wrapping from (8,8) to (0,0); level 5 uses
		// plain row order with the same wrap. Level 3 is the snake stepping two columns, so one
		// pass keeps x+y parity and the wrap switches it. Any other level returns null.
		Point p = null;
		switch (level)
		{
		case 1:
		case 2:
			//随机对象
			p = new Point(GameUtils.nextInt(9),GameUtils.nextInt(9));
			break;

		case 3:
			//逗比难度
			if (x == 8 && y == 7)
			{
				p = new Point(0, 0);
			}
			else if (x == 8 && y == 8)
			{
				p = new Point(0, 1);
			}
			else if (x % 2 == 0 && y == 7 || x % 2 == 1 && y == 0)
			{
				// On an even row, (x,7) drops to (x+1,8) and (x,8) to (x+1,7), which keeps the
				// parity; e.g. (0,8) → (1,7), then (1,5), (1,3), (1,1) → (2,0).
				p = new Point(x + 1, y + 1);
			}
			else if (x % 2 == 0 && y == 8 || x % 2 == 1 && y == 1)
			{
				p = new Point(x + 1, y - 1);
			}
			else if (x % 2 == 0)
			{
				p = new Point(x, y + 2);
			}
			else if (x % 2 == 1)
			{
				p = new Point(x, y - 2);
			}
			break;
		case 4:
			//提示第4级遍历
			p = new Point();
			if (x == 8 && y == 8)
			{
				p.y = 0;
			}
			else if (x % 2 == 0 && y < 8)
			{
				p.y = y + 1;
			}
			else if (x % 2 == 0 && y == 8 || x % 2 == 1 && y == 0)
			{
				p.y = y;
			}
			else if (x % 2 == 1 && y > 0)
			{
				p.y = y - 1;
			}
			
			if (x == 8 && y == 8)
			{
				p.x = 0;
			}
			else if (x % 2 == 0 && y == 8 || x % 2 == 1 && y == 0)
			{
				p.x = x + 1;
			}
			else
			{
				p.x = x;
			}
			break;
		case 5:
			//第5级比较复杂，在随机中遍历每一行
			p = new Point();
			if(y==8)
			{
				if(x==8){
					p.x = 0;
				}else{
					p.x = x + 1;
				}
				p.y = 0;
			}else{
				p.x = x;
				p.y = y + 1;
			}
			break;
			
		default:
			break;
		}
		return p;
	}

	/**
	 * 从空白已知的九宫格中生成数字n个数字完成任务
	 * @param n
	 */
	public void genShuduKnow(int n)
	{
		// Positions are drawn until n distinct cells exist; a duplicate steps i back so that slot
		// is drawn again.
		Point[] ps=new Point[n];
		//只是简单做一个不恶性重复的判断，-_-!
		for(int i=0;i<n;i++)
		{
			ps[i]=new Point(GameUtils.nextInt(9),GameUtils.nextInt(9));
			for(int j=0;j<i;j++)
			{
				if(ps[j].equals(ps[i]))
				{
					i--;
					break;
				}
					
			}
		}
		//生成解开判断数字列表
		for(int i=0;i<n;i++)
		{
			int num=1+GameUtils.nextInt(9);
			Point p=ps[i];

			// On a conflict, i-- repeats this position with a new random digit, which overwrites
			// the bad one; no other cell changes.
			sudokuData[p.x,p.y]=num;
			//不合格则遍历这一格所有数字
			//一直试到合格为止
			if(!validateIandJ(sudokuData,p.x, p.y))
				i--;
		}
	}

	/**
	 * 等价变换
	 * @param data
	 * @return
	 */
	public int[,] equalChange(int[,] data)
	{
		//取出随机数字交换而已
		int min=1+GameUtils.nextInt(9);
		// Each cell is passed through a swap of 1 with min and then a swap of 2 with max. The two
		// swaps compose to a relabelling, so a valid solved grid stays valid; e.g. min = 4, max =
		// 7 exchanges 1↔4 and 2↔7.
		int max=1+GameUtils.nextInt(9);
		for(int i=0;i<9;i++)
		{
			for(int j=0;j<9;j++)
			{
				if(data[i,j]==1)
					data[i,j]=min;
				else if(data[i,j]==min)
					data[i,j]=1;
				if(data[i,j]==2)
					data[i,j]=max;
				else if(data[i,j]==max)
					data[i,j]=2;
			}
		}
		return data;
	}

	/**
	 * 是否唯一解，唯一解和一个解返回不一样
	 * @param data
	 * @param i
	 * @param j
	 * @return
	 */
	public bool isOnlyAnswer(int[,] data,int i,int j)
	{
		int temp=data[i,j];
		for(int n=1;n<10;n++)
		{
			data[i, j]=n;
			//可以试到一个解法将其删除的操作视为不安全操作
			if(n!=temp&&solve(data, false))
			{
				data[i, j]=temp;
				return false;
			}
		}
		data[i, j]=temp;
		return true;
	}

	/**
	 * 获取这一格子所在的已知最小值
	 * @param data
	 * @param p
	 * @param q
	 * @return
	 */
	public int getMinknow(int[,] data,int p,int q)
	{
		int temp=data[p,q];
		int min=9;
		int count=9;
		// The cell is cleared temporarily, then the loops find the fewest filled cells in any
		// single row or column; boxes are not counted. E.g. a row with six blanks gives 3. The
		// value is restored before returning.
		data[p,q]=0;
		//h行
		for(int i=0;i<9;i++)
		{
			for(int j=0;j<9;j++)
			{
				if(data[i,j]==0)
				{
					count--;
					if(count<min)
						min=count;
				}
			}
			count=9;
		}
		count=9;
		//v列
		for(int i=0;i<9;i++)
		{
			for(int j=0;j<9;j++)
			{
				if(data[j,i]==0)
				{
					count--;
					if(count<min)
						min=count;
				}
			}
			count=9;
		}
		data[p,q]=temp;
		return min;
	}


	/**
	 * 这里使用简易算法，试图解数独，flag=true 代表标记结果，false代表不标记，只返回true or false
	 * @param data 数独格子
	 * @param flag
	 * @return
	 */
	public bool solve(int[,] data,bool flag)
	{
		int count=0;
		// Works on a copy so the caller's grid is unchanged; blankList fixes the order in which
		// put fills the cells.
		int[,] temp=new int[9,9];
		List<Point> blankList=new List<Point>(70);
		for(int i=0;i<9;i++)
		{
			for(int j=0;j<9;j++)
			{
				temp[i, j]=data[i, j];
				//遍历空白格子数量主键元素
				if(temp[i, j]==0)
				{
					count++;
					blankList.Add(new Point(i, j));
				}
			}
		}
		//如果原始数据是不合法的那么是猫，算法错误
		if(!validate(temp))
		{
			return false;
		}
		//如果没有空白格子那么这个数独已经是解了
		if(count==0)
		{
			return true;
		}
		//填数据主键方法
		else if(put(temp,0,blankList))
		{
			// On success temp itself becomes resultData, so the stored solution shares no array
			// with data.
			if(flag)
				resultData=temp;
			return true;
		}
		else
		{
			return false;
		}
	}

	/**
	 * 简单循环某一个数填入方法(我也不知道这算啥，-_-!)
	 * @param data
	 * @param n
	 * @param blankList
	 * @return
	 */
	public bool put(int[,] data,int n,List<Point> blankList)
	{
		// Depth-first backtracking: fills blank n with the first digit from 1 to 9 that fits and
		// recurses on n + 1. The cell is reset to 0 before failing, so earlier blanks are tested
		// against a grid where it is empty.
		if(n<blankList.Count)
		{
			Point p=blankList[n];
			for(int i=1;i<10;i++)
			{
				//一个数字的确定性
				data[p.x, p.y]=i;
				//放置并继续往下遍历
				if(validateIandJ(data, p.x, p.y)&&put(data, n+1, blankList))
					return true;
			}
			//回退清空
			data[p.x, p.y]=0;
			return false;
		}
		return true;
	}
	/**
	 * 验证第i行第j相对于其他的格子需不需要重新生成
	 * @param data
	 * @param i
	 * @param j
	 * @return
	 */
	public bool validateIandJ(int[,] data,int x,int y)
	{
		// Compares the cell with the others sharing its second index, then its first index, then
		// its 3×3 box; the box corner is each index rounded down to a multiple of 3, e.g. 7 → 6.
		// For a blank cell, other blanks count as matches.
		int i=0,j=0;
		//h行验证重复
		i=0;
		for(;i<9;i++)
		{
			if(i!=x&&data[i,y]==data[x, y])
				return false;
		}
		//v列验证重复
		j=0;
		for(;j<9;j++)
		{
			if(j!=y&&data[x,j]==data[x, y])
				return false;
		}
		int y1=0;
		//块验证重复
		//数字x,x相当于标准九宫格x,y
		int x0=x/3*3;
		i=0;
		for(;i<3;i++)
		{
			y1=y/3*3;
			j=0;
			for(;j<3;j++)
			{
				if((x0+i!=x||y1+j!=y)){
					if(data[x0+i,y1+j]==data[x, y])
						return false;
				}
			}
		}
		return true;
	}

	/**
	 * 是否合法
	 * @param data
	 * @return
	 */
	public bool validate(int[,] data)
	{
		for(int i=0;i<9;i++)
		{
			for(int j=0;j<9;j++)
			{
				if(data[i,j]!=0)
				{
					if(!validateIandJ(data, i, j))
						return false;
				}
			}
		}
		return true;
	}
	/**
	 * 验证数据合法性,以列表形式返回
	 * @param data
	 * @return
	 */
	public List<Point> validateForList()
	{
		// Both cells of a clash are listed, since each sees the other as a duplicate; blanks are
		// skipped.
		List<Point> errorList=new List<Point>();
		for(int i=0;i<9;i++)
		{
			for(int j=0;j<9;j++)
			{
				if(sudokuData[i,j]!=0)
				{
					if(!validateIandJ(sudokuData, i, j))
						errorList.Add(new Point(i, j));
				}
			}
		}
		return errorList;
	}
	public int[,] myResultData()
	{
		return resultData;
	}
	public int[,] myInitData()
	{
		return orginData;
	}
	/**
	 * 这个数独
	 * @return
	 */
	public int[,] mySudoku()
	{
		return sudokuData;
	}
	/**
	 * 这个数字是否已知
	 * @param i
	 * @param j
	 * @return
	 */
	public bool isKnownCell(int x,int y)
	{
		// Non-zero cells of the generated puzzle are givens. This needs orginData, which the
		// seeded constructor or setOrginData supplies.
		return (orginData[x,y] == 0?false:true);
	}
	/**
	 * 把初始数据重新录入，即重做
	 */
	public void makeToInitData()
	{
		GameUtils.arraycopy(orginData,ref sudokuData);
	}
	/**
	 * 设置某一个数字
	 * @param x
	 * @param y
	 * @param num
	 */
	public void set(int x,int y,int num)
	{
		sudokuData[x, y]=num;
	}
	/**
	 * 判断是否完成任务
	 * @return
	 */
	public bool isSuccess()
	{
		for(int i=0;i<9;i++)
		{
			for(int j=0;j<9;j++)
			{
				//不合法的操作调试
				if(sudokuData[i,j]==0)
					return false;
			}
		}
		// A full grid with no duplicate in any row, column or box passes, so any valid fill is
		// accepted, not only resultData.
		return validate(sudokuData);
	}

	public void setOrginData(int[,] orginData) {
		// Stores the reference as given, so later changes to the caller's array show up in this
		// object.
		this.orginData = orginData;
	}

	public void setSudokuData(int[,] sudokuData) {
		this.sudokuData = sudokuData;
	}

	public void setResultData(int[,] resultData) {
		this.resultData = resultData;
	}
	
}
/**
 * 叼比难度点对象
 */
public class Point
{
	public int x;
	public int y;
	public Point()
	{
		
	}
	public Point(int x,int y)
	{
		this.x=x;
		this.y=y;
	}
	public bool equals(Point point)
	{
		// Compares coordinates by value; genShuduKnow uses it to reject repeated positions. A null
		// argument throws NullReferenceException.
		bool flag=false;
		if(point.x==x&&point.y==y)
		{
			flag=true;
		}
		return flag;
	}
}
